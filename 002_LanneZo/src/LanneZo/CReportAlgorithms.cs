/*
 * Holds report algorithm source as a string, compiles it in memory with the C# CodeDom compiler,
 * and uses reflection to list, classify and call its public methods. CAlgorithms owns the source,
 * the assembly reference list and the compile state, and leaves the actual compile to DoCompile,
 * which CCSharpAlgorithms supplies along with a default source template and helpers that splice
 * method stubs and variable declarations into source text. Assigning sCode clears the compiled
 * flag, so the next Compile rebuilds. InstantiateObject must follow a successful compile before
 * invoke can call instance methods. Serialization writes the source and references with version
 * numbers, and loading an older version rewrites the source text to match.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Algorithms;
using LanneZo.Metadata;
using Microsoft.CSharp;

namespace LanneZo
{
	/// <summary>
	/// Language-neutral base. Compile state lives in m_assembly, m_typeofClass and m_oClass, which
	/// DoCompile fills and Copy clears. m_bCompiled gates whether Compile does anything.
	/// </summary>
	[Serializable ]
	internal abstract class CAlgorithms : ISerializable
	{
		/////////////////////////////////////////////////////////////////////////////

		// Copy Methods

		public abstract CAlgorithms CreateCopy();

		/////////////////////////////////////////////////////////////////////////////

		// Properties

		public StringCollection DataAlgorithms
		{
			get
			{
				// Names of the top-level methods found by the last successful CompileCore. It is
				// emptied whenever the source is set or copied, and stays empty until the next
				// compile succeeds.
				return m_DataAlgorithms;
			}
		}
		/// <summary>
		/// Prefix used by sAlias and the name shown in the compile-failure message.
		/// </summary>
		public abstract string Table { get; }
		/// <summary>
		/// Leading text of the signatures built by AlgorithmSignature for error messages.
		/// </summary>
		public abstract string Language { get; }
		public string sCode
		{
			get
			{
				return m_sCode;
			}
			set
			{
				// Only the flag and the method list are reset here. The old type stays until
				// DoCompile runs, so invoke, which never compiles, keeps using the last compiled
				// type until something calls Compile.
				m_sCode = value;
				m_bCompiled = false;
				m_DataAlgorithms = new StringCollection();
			}
		}

		public bool IsCompiled
		{
			get
			{
				return m_bCompiled;
			}
		}

		public bool IsInstantiated
		{
			get
			{
				// True from a successful InstantiateObject until ReleaseObject, Copy or the next
				// DoCompile nulls the instance.
				return m_oClass != null;
			}
		}

		// Internal variables

		protected string m_sCode = "";
		protected bool m_bCompiled = false;
		protected StringCollection m_DataAlgorithms = new StringCollection();
		/// <summary>
		/// Public and order-sensitive. Each entry goes through ResolveAssemblyPath before reaching
		/// the compiler, and ValueEquals compares the entries position by position.
		/// </summary>
		public StringCollection scReferencedAssemblies = new StringCollection();
		protected Assembly m_assembly = null;
		protected Type m_typeofClass = null;
		/// <summary>
		/// Instance created by InstantiateObject and passed as the target in invoke.
		/// </summary>
		protected Object m_oClass = null;

		/////////////////////////////////////////////////////////////////////////////

		// Public Methods

		public CAlgorithms()
		{
			// Only the parameterless constructor adds these three framework references. The copy
			// and deserialization constructors take their list from the source object or the
			// stream.
			AddAssemblyReference( "System.dll" );
			AddAssemblyReference( "System.Drawing.dll" );
			AddAssemblyReference( "System.Windows.Forms.dll" );
		}

		public CAlgorithms( CAlgorithms o )
		{
			// Copies only the source and references, so the copy starts uncompiled and must be
			// compiled and instantiated on its own.
			Copy( o );
		}

		public void Copy( CAlgorithms o )
		{
			m_sCode = o.m_sCode;
			// Clears first so repeated Copy calls do not append duplicate references.
			scReferencedAssemblies.Clear();
			foreach( String s in o.scReferencedAssemblies )
				scReferencedAssemblies.Add( s );
			// The compiled assembly and instance are not shared between copies; they are dropped
			// so the target recompiles from its own text.
			m_assembly = null;
			m_typeofClass = null;
			m_oClass = null;
			m_bCompiled = false;
			m_DataAlgorithms = new StringCollection();
		}

		/// <summary>
		/// Two containers with the same reference names in a different order compare unequal,
		/// because the list is checked index by index.
		/// </summary>
		public virtual bool ValueEquals(CAlgorithms o)
		{	// Descendents should override if they have other values other than m_sCode and scReferencedAssemblies
			if( o == null )
				return false;
			if( GetType() != o.GetType() )
				return false;
			if( m_sCode != o.m_sCode )
				return false;
			if( scReferencedAssemblies.Count != o.scReferencedAssemblies.Count )
				return false;
			for( int i=0; i<scReferencedAssemblies.Count; i++ )
				if( scReferencedAssemblies[i] != o.scReferencedAssemblies[i] )
					return false;
			return true;
		}

		// ISerializable implementation
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			try
			{
				// Version 2 marks a stream whose source already uses the ReportProperties name.
				// The reading constructor uses this number to decide whether to rewrite old text.
				info.AddValue( "AlgorithmsVersion", 2 );
				info.AddValue( "sCode", m_sCode );
				info.AddValue( "scReferencedAssemblies", scReferencedAssemblies );
			}
			catch( SerializationException e )
			{
				// A serialization failure is only shown, not rethrown, so the stream may hold only
				// part of the values.
				MessageBox.Show(e.ToString());
			}
		}
		// ISerializable constructor
		public CAlgorithms( SerializationInfo info, StreamingContext context )
		{
			try
			{
				// Every key is required. A missing key throws, the message is shown, and the
				// rethrow makes the whole deserialization fail.
				int iVersion = info.GetInt32("AlgorithmsVersion" );
				m_sCode = info.GetString( "sCode" );
				scReferencedAssemblies = (StringCollection)info.GetValue( "scReferencedAssemblies", typeof(StringCollection) );
				// Runs after m_sCode is loaded, because the rename works on that text.
				if( iVersion < 2 )
				{
					ReplaceCReportProperties();
				}
			}
			catch( Exception e )
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}
		// Called to replace all instances of CReportProperties with
		//  the new ReportProperties.
		// This should only be done once when reading from an old file
		private void ReplaceCReportProperties()
		{
			// Do a simple string replace of all "CReportProperties"
			//  with "ReportProperties"
			m_sCode = m_sCode.Replace( "CReportProperties", "ReportProperties" );
		}

		/// <summary>
		/// For the C# container this gives, for example, "C#.Algorithms.dtNow".
		/// </summary>
		public string sAlias( string Method )
		{
			return Table + "." + Method;
		}

		public void ClearAssemblyReferences()
		{
			scReferencedAssemblies.Clear();
		}

		public void AddAssemblyReference( string s )
		{
			scReferencedAssemblies.Add(s);
		}

		protected abstract CompilerErrorCollection DoCompile();

		/// <summary>
		/// Only names written relative to the current directory are rewritten. ".\\Foo.dll" has
		/// directory ".", so it becomes the startup path plus "\\Foo.dll". A bare "System.dll" has
		/// an empty directory and passes through unchanged.
		/// </summary>
		protected string ResolveAssemblyPath(string s)
		{
			// Do we need to resolve the path
			if (Path.GetDirectoryName(s) == ".")
				return Application.StartupPath + s.Substring(1);
			return s;
		}

		/// <summary>
		/// Reduces CompileCore to a success flag. An already-compiled container returns true
		/// without rebuilding, and the error details are lost here.
		/// </summary>
		public bool Compile( bool bShowMessageBoxOnError )
		{
			CompilerErrorCollection cec = CompileCore();
			if (cec == null || cec.Count == 0)
				return true;
			if( bShowMessageBoxOnError )
				MessageBox.Show( "Failed to compile " + Table, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
			return false;
		}
		/// <summary>
		/// Returns null both when already compiled and when the compile succeeds. A failure returns
		/// the errors and leaves m_bCompiled false, so the next call tries again.
		/// </summary>
		public CompilerErrorCollection CompileCore()
		{
			if( m_bCompiled )
				return null;
			CompilerErrorCollection er = DoCompile();
			if( er != null && er.Count > 0 )
				return er;
			// The flag must be set before scGetTopLevelMethods runs, because that method calls
			// Compile itself. With the flag still false, the two would call each other endlessly.
			m_bCompiled = true;
			m_DataAlgorithms = scGetTopLevelMethods();
			return null;
		}
		/// <summary>
		/// Requires a successful compile and a public parameterless constructor on the compiled
		/// class. A failure is shown and reported as false, leaving any previous instance in place.
		/// </summary>
		public bool InstantiateObject()
		{
			if( ! m_bCompiled )
				return false;
			try
			{
				m_oClass = Activator.CreateInstance(m_typeofClass);
			}
			catch( Exception e )
			{
				MessageBox.Show(e.ToString());
				return false;
			}
			return true;
		}
		public void ReleaseObject()
		{
			m_oClass = null;
		}
		/// <summary>
		/// Compiles if needed, then matches the exact runtime types of the sample arguments.
		/// Passing a Hashtable and a ReportProperties finds only a method declared with exactly
		/// those two parameter types.
		/// </summary>
		public bool bMethodExists( string sMethod, Object[] oaParameters )
		{
			if( ! Compile( true ) )
				return false;
			Type[] taParameters = CreateTypeArray( oaParameters );
			return m_typeofClass.GetMethod( sMethod, taParameters ) != null;
		}
		/// <summary>
		/// Every element must be non-null, since GetType is called on each one. An empty array
		/// yields an empty type array, which matches parameterless methods.
		/// </summary>
		private Type[] CreateTypeArray( Object[] oaParameters )
		{
			Type[] taParameters = new Type[oaParameters.Length];
			for( int i=0; i<oaParameters.Length; i++ )
				taParameters[i]= oaParameters[i].GetType();
			return taParameters;
		}

		/// <summary>
		/// Returns null when compilation fails. GetMethods also returns public methods inherited
		/// from object, but the signature filter excludes them.
		/// </summary>
		public StringCollection scGetTopLevelMethods()
		{
			if( ! Compile( true ) )
				return null;
			BindingFlags bf = BindingFlags.Public | BindingFlags.Instance;
			MethodInfo[] methodinfos = m_typeofClass.GetMethods( bf );
			StringCollection methods = new StringCollection();
			foreach( MethodInfo methodinfo in methodinfos )
				if( bIsTopLevelMethod( methodinfo ) )
					methods.Add( methodinfo.Name );
			return methods;
		}

		public bool bIsTopLevelMethod( string sMethod )
		{
			if( ! Compile( true ) )
				return false;
			// The lookup is by name alone, so an overloaded name makes reflection throw
			// AmbiguousMatchException. A missing name asserts in debug builds and returns false.
			MethodInfo mi = m_typeofClass.GetMethod( sMethod );
			if( mi == null )
			{
				System.Diagnostics.Debug.Assert( false );
				return false;
			}
			return bIsTopLevelMethod( mi );
		}
		/// <summary>
		/// Only the parameter list is checked, not the return type. For example, the template's
		/// dtNow qualifies with a DateTime result, while PageNumber has three parameters and does
		/// not.
		/// </summary>
		private bool bIsTopLevelMethod( MethodInfo mi )
		{	// void DataRecordHandler( Hashtable htData, ReportProperties props );
			ParameterInfo[] readParams = mi.GetParameters();
			if( readParams.Length != 2 )	// must have two args
				return false;
			if( readParams[0].ParameterType != typeof( Hashtable ) )	// arg 1, htData
				return false;
			if( readParams[1].ParameterType != typeof( ReportProperties ) )	// arg 2, props
				return false;
			return true;
		}

		/// <summary>
		/// Compile failure gives an empty array rather than null. On the default template,
		/// PageNumber and PageCount are the methods that match.
		/// </summary>
		public string[] saGetFormatControlMethods()
		{
			if( ! Compile( true ) )
				return new string[0];
			BindingFlags bf = BindingFlags.Public | BindingFlags.Instance;
			MethodInfo[] methodinfos = m_typeofClass.GetMethods( bf );
			StringCollection methods = new StringCollection();
			foreach( MethodInfo methodinfo in methodinfos )
				if( bIsFormatControlMethod( methodinfo ) )
					methods.Add( methodinfo.Name );
			string[] arraymethods = new string[methods.Count];
			for( int i=0; i<methods.Count; i++ )
				arraymethods[i] = methods[i];
			return arraymethods;
		}

		public bool bIsFormatControlMethod( string sMethod )
		{
			if( ! Compile( true ) )
				return false;
			MethodInfo mi = m_typeofClass.GetMethod( sMethod );
			if( mi == null )
			{
				System.Diagnostics.Debug.Assert( false );
				return false;
			}
			return bIsFormatControlMethod( mi );
		}
		/// <summary>
		/// All three parameter types must match exactly and the return must be void. A method
		/// taking a subclass of CFormatControl does not match.
		/// </summary>
		private bool bIsFormatControlMethod( MethodInfo mi )
		{	// void CDataRecordBlock_oData( Hashtable htData, ReportProperties props, CFormatControl format );
			if( mi.ReturnType != typeof( void ) )	// return type is void
				return false;
			ParameterInfo[] readParams = mi.GetParameters();
			if( readParams.Length != 3 )	// must have three args
				return false;
			if( readParams[0].ParameterType != typeof( Hashtable ) )	// arg 1, Hashtable
				return false;
			if( readParams[1].ParameterType != typeof( ReportProperties ) )	// arg 2, ReportProperties
				return false;
			if( readParams[2].ParameterType != typeof( CFormatControl ) )	// arg 3, CFormatControl
				return false;
			return true;
		}

		/// <summary>
		/// Same scan as saGetFormatControlMethods, but filtered for section handlers whose third
		/// parameter is CFormatSection.
		/// </summary>
		public string[] saGetFormatSectionMethods()
		{
			if( ! Compile( true ) )
				return new string[0];
			BindingFlags bf = BindingFlags.Public | BindingFlags.Instance;
			MethodInfo[] methodinfos = m_typeofClass.GetMethods( bf );
			StringCollection methods = new StringCollection();
			foreach( MethodInfo methodinfo in methodinfos )
				if( bIsFormatSectionMethod( methodinfo ) )
					methods.Add( methodinfo.Name );
			string[] arraymethods = new string[methods.Count];
			for( int i=0; i<methods.Count; i++ )
				arraymethods[i] = methods[i];
			return arraymethods;
		}

		public bool bIsFormatSectionMethod( string sMethod )
		{
			if( ! Compile( true ) )
				return false;
			MethodInfo mi = m_typeofClass.GetMethod( sMethod );
			if( mi == null )
			{
				System.Diagnostics.Debug.Assert( false );
				return false;
			}
			return bIsFormatSectionMethod( mi );
		}
		/// <summary>
		/// The same rules as bIsFormatControlMethod, except the third parameter must be exactly
		/// CFormatSection.
		/// </summary>
		private bool bIsFormatSectionMethod( MethodInfo mi )
		{	// void SectionHandler( Hashtable htData, ReportProperties props, CFormatSection format )
			if( mi.ReturnType != typeof( void ) )	// return type is void
				return false;
			ParameterInfo[] readParams = mi.GetParameters();
			if( readParams.Length != 3 )	// must have three args
				return false;
			if( readParams[0].ParameterType != typeof( Hashtable ) )	// arg 1, Hashtable
				return false;
			if( readParams[1].ParameterType != typeof( ReportProperties ) )	// arg 2, ReportProperties
				return false;
			if( readParams[2].ParameterType != typeof( CFormatSection ) )	// arg 3, CFormatSection
				return false;
			return true;
		}

		/// <summary>
		/// Null means the compile failed or no method has that name. The name-only lookup has the
		/// same overload limitation as bIsTopLevelMethod.
		/// </summary>
		public Type GetReturnType( string sMethod )
		{
			if( ! Compile( true ) )
				return null;
			MethodInfo mi = m_typeofClass.GetMethod( sMethod );
			if( mi == null )
			{
				System.Diagnostics.Debug.Assert( false );
				return null;
			}
			return mi.ReturnType;
		}

		/// <summary>
		/// For PageNumber with Hashtable, ReportProperties and CFormatControl arguments, this
		/// builds "C# : PageNumber( Hashtable, ReportProperties, CFormatControl )", with the comma
		/// placed before every name except the first.
		/// </summary>
		private string AlgorithmSignature( string sMethod, Type[] taParameters )
		{
			string s = Language + " : " + sMethod + "(";
			bool bFirst = true;
			foreach( Type t in taParameters )
			{
				if( ! bFirst )
					s += ",";
				bFirst = false;
				s += " " + t.Name;
			}
			s += " )";
			return s;
		}

		/// <summary>
		/// Does not compile or instantiate. It relies on the type from the last compile and on
		/// InstantiateObject for instance methods. A method that is not found is reported and
		/// returns null, which callers cannot tell apart from a method that returns null.
		/// </summary>
		public Object invoke( string sMethod, Object[] oaParameters )
		{
			Type[] taParameters = CreateTypeArray( oaParameters );
			MethodInfo mi = m_typeofClass.GetMethod( sMethod, taParameters );
			if( mi == null )
			{
				string sError = "Can't find  algorithm \"" + AlgorithmSignature(sMethod, taParameters) + "\".";
				MessageBox.Show( sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				return null;
			}
			// The specific catches come before the general one so each gets its own message. Every
			// handler shows the error and then rethrows, so callers still see the exception.
			// Calling an instance method with no instance created lands in the general catch.
			try
			{
				return mi.Invoke( m_oClass, oaParameters );
			}
			catch( ArgumentException e )
			{
        string sError = "Algorithm \"" + AlgorithmSignature(
          sMethod, taParameters) + "\" has invalid parameters\n" + e.Message;
				MessageBox.Show( sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				throw;
			}
			catch( TargetInvocationException e )
			{
				// InnerException carries the exception raised inside the user's method, which is
				// more useful than the wrapper's message.
				string sError = "Error in algorithm \"" + AlgorithmSignature( sMethod, taParameters ) + "\"\n" + e.Message + '\n' + e.InnerException.Message;
				MessageBox.Show( sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				throw;
			}
			catch( TargetParameterCountException e )
			{
				string sError = "Algorithm \"" + AlgorithmSignature(
          sMethod, taParameters) + "\" has wrong number of parameters\n" + e.Message;
				MessageBox.Show( sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				throw;
			}
			catch( Exception e )
			{
				string sError = "Error in algorithm \"" + AlgorithmSignature( sMethod, taParameters ) + "\"\n" + e.Message;
				MessageBox.Show( sError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				throw;
			}
		}
		/// <summary>
		/// The Insert methods splice generated text into the caller's string near iLocation and
		/// hand the new text back through the ref parameter. They do not touch m_sCode.
		/// </summary>
		public abstract void InsertAlgorithmData( ref string sCode, int iLocation, string sResultType, string sAlgorithmName );
		public abstract void InsertAlgorithmFormatSection( ref string sCode, int iLocation, string sAlgorithmName );
		public abstract void InsertAlgorithmFormatControl( ref string sCode, int iLocation, string sAlgorithmName );
		public abstract void InsertAlgorithmOnSetConnection( ref string sCode, int iLocation );
		public abstract void InsertAlgorithmOnBeginPrint( ref string sCode, int iLocation );
		public abstract void InsertAlgorithmOnEndPrint( ref string sCode, int iLocation );

		public abstract void InsertVariableData( ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias );
		public abstract void InsertVariableAggregate( ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias, eAggregate eAggregate, int iLevel );
	}

	/// <summary>
	/// C# implementation. Source must declare CSharpAlgorithmsNamespace.CSharpAlgorithmsClass, the
	/// only type DoCompile looks up.
	/// </summary>
	[Serializable ]
	internal class CCSharpAlgorithms : CAlgorithms, ISerializable
	{
		/////////////////////////////////////////////////////////////////////////////

		// Constructors and Copy constructor

		public CCSharpAlgorithms( CCSharpAlgorithms o ) : base( o )
		{
		}

		/// <summary>
		/// Goes through the copy constructor, so the new object shares no compiled state.
		/// </summary>
		public override CAlgorithms CreateCopy()
		{
			return new CCSharpAlgorithms( this );
		}

		/////////////////////////////////////////////////////////////////////////////

		// Public Methods

		public CCSharpAlgorithms()
		{
			// Assigned through the property so the compiled flag and method list start reset. The
			// namespace and class names here must match the name DoCompile resolves.
			sCode =
				"using LanneZo;\r\n" +
				"using LanneZo.Where;\r\n" +
				"using LanneZo.Report;\r\n" +
				"using LanneZo.Metadata;\r\n" +
				"using LanneZo.Controls;\r\n" +
				"using LanneZo.Algorithms;\r\n" +
				"using System;\r\n" +
				"using System.Drawing;\r\n" +
				"using System.Drawing.Drawing2D;\r\n" +
				"using System.Collections;\r\n" +
				"using System.Windows.Forms;\r\n" +
				"\r\n" +
				"namespace CSharpAlgorithmsNamespace\r\n" +
				"{\r\n" +
				"\tpublic class CSharpAlgorithmsClass\r\n" +
				"\t{\r\n" +
				"\r\n" +
				"//-----------------------------------------------------------------------------\r\n" +
				"\r\n" +
				"\t\tpublic CSharpAlgorithmsClass()\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"\t\tpublic void Dispose()\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"//-----------------------------------------------------------------------------\r\n" +
				"\r\n" +
				"\t\tpublic void OnBeginPrint( ReportProperties props, OnBeginPrintArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"\t\tpublic void OnEndPrint( ReportProperties props, OnEndPrintArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"//-----------------------------------------------------------------------------\r\n" +
				"\r\n" +
				"\t\tpublic DateTime dtNow( Hashtable htData, ReportProperties props )\r\n" +
				"\t\t{\r\n" +
				"\t\t\treturn DateTime.Now;\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"\t\tpublic void PageNumber( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n" +
				"\t\t\tformat.sText = format.iPage.ToString();\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"\t\tpublic void PageCount( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n" +
				"\t\t\tformat.sText = props.report.PageCount.ToString();\r\n" +
				"\t\t}\r\n" +
				"\r\n" +
				"//-----------------------------------------------------------------------------\r\n" +
				"\r\n" +
				"\t}\r\n" +
				"}\r\n";
		}

		/// <summary>
		/// Moves iLocation back to the start of its line, then inserts, so stubs never split a
		/// line. For "ab\r\ncd" with iLocation 5, the scan stops at the '\n' at 3, steps to 4, and
		/// the text lands before "cd". With no earlier newline, the scan reaches 0 and the text
		/// goes at the very start. iLocation must lie between 0 and sCode.Length.
		/// </summary>
		private void InsertCode( ref string sCode, int iLocation, string sNew )
		{
			while( iLocation > 0 && ( iLocation == sCode.Length || sCode[iLocation] != '\n' ) )
			{
				iLocation--;
			}
			if( iLocation > 0 )
				iLocation++;
			StringBuilder sb = new StringBuilder( sCode );
			sb.Insert( iLocation, sNew );
			sCode = sb.ToString();
			return;
		}

		public override void InsertAlgorithmData( ref string sCode, int iLocation, string sResultType, string sAlgorithmName )
		{
			string s =
				"\t\tpublic " + sResultType + " " + sAlgorithmName + "( Hashtable htData, ReportProperties props )\r\n" +
				"\t\t{\r\n";
			// Picks a default return so the stub has a body. "String" returns an empty string,
			// "void" gets no return, and every other type name gets "return 0;".
			switch( sResultType )
			{
				case "String":
					s += "\t\t\treturn \"\";\r\n";
					break;
				case "void":
					break;
				default:
					s += "\t\t\treturn 0;\r\n";
					break;
			}
			s +=
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// Emits an empty handler with the exact signature bIsFormatSectionMethod accepts, so the
		/// new method shows up in saGetFormatSectionMethods after recompiling.
		/// </summary>
		public override void InsertAlgorithmFormatSection( ref string sCode, int iLocation, string sAlgorithmName )
		{
			string s =
				"\t\tpublic void " + sAlgorithmName + "( Hashtable htData, ReportProperties props, CFormatSection format )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// Matches the signature bIsFormatControlMethod requires, so the stub is listed by
		/// saGetFormatControlMethods.
		/// </summary>
		public override void InsertAlgorithmFormatControl( ref string sCode, int iLocation, string sAlgorithmName )
		{
			string s =
				"\t\tpublic void " + sAlgorithmName + "( Hashtable htData, ReportProperties props, CFormatControl format )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// The event stubs use fixed method names. Inserting one that already exists produces a
		/// duplicate member, and the next compile fails.
		/// </summary>
		public override void InsertAlgorithmOnSetConnection( ref string sCode, int iLocation )
		{
			string s =
				"\t\tpublic void OnSetConnection( ReportProperties props, OnSetConnectionArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		public override void InsertAlgorithmOnBeginPrint( ref string sCode, int iLocation )
		{
			string s =
				"\t\tpublic void OnBeginPrint( ReportProperties props, OnBeginPrintArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		public override void InsertAlgorithmOnEndPrint( ref string sCode, int iLocation )
		{
			string s =
				"\t\tpublic void OnEndPrint( ReportProperties props, OnEndPrintArgs args )\r\n" +
				"\t\t{\r\n" +
				"\t\t}\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// For a name of Qty, this declares htdQty from htData[alias] and then casts its oData to
		/// sResultType. The cast happens when the generated code runs, so a wrong type only fails
		/// during printing.
		/// </summary>
		public override void InsertVariableData(ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias)
		{
			string s =
				"\t\t\tCHashTableData htd" + sVariableName + " = (CHashTableData)htData[ \"" + sAlias + "\" ];\r\n" +
				"\t\t\t" + sResultType + " " + sVariableName + " = (" + sResultType + ")htd" + sVariableName + ".oData;\r\n" +
				"\r\n";
			InsertCode( ref sCode, iLocation, s );
		}

		// Declaration of the CHashTableData variable for an aggregate
		private static string sHashTableDataLine( string sVariableName, string sAlias )
		{
			return "\t\t\tCHashTableData htd" + sVariableName + " = (CHashTableData)htData[ \"" + sAlias + "\" ];\r\n";
		}

		/// <summary>
		/// Each case reads one per-level array from the data entry and picks element iLevel. For
		/// eCountData with name Qty and level 1, it emits iaCountOfDataInQty and then "int
		/// iCountOfDataInQty_Level1 = iaCountOfDataInQty[1];". Every case except eCountRecords
		/// declares htd plus the name again, so two aggregates of one variable in one method repeat
		/// that local.
		/// </summary>
		public override void InsertVariableAggregate( ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias, eAggregate eAggregate, int iLevel )
		{
			string s = "";
			string sArray = "";
			switch (eAggregate)
			{
				case eAggregate.eCountRecords:
					// Record counts come from the shared "CountOfRecords" entry, so the variable
					// name and alias are not used here.
					s += "\t\t\tint[] iaCountOfRecords = (int[])htData[ \"CountOfRecords\" ];\r\n";
					s += "\t\t\tint iCountOfRecords_Level" + iLevel + " = iaCountOfRecords[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eCountData:
					sArray = "iaCountOfDataIn" + sVariableName;
					s += sHashTableDataLine( sVariableName, sAlias );
					s += "\t\t\tint[] " + sArray + " = htd" + sVariableName + ".iaCountData;\r\n";
					s += "\t\t\tint iCountOfDataIn" + sVariableName + "_Level" + iLevel + " = " + sArray + "[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eCountNull:
					sArray = "iaCountOfNullIn" + sVariableName;
					s += sHashTableDataLine( sVariableName, sAlias );
					s += "\t\t\tint[] " + sArray + " = htd" + sVariableName + ".iaCountNull;\r\n";
					s += "\t\t\tint iCountOfNullIn" + sVariableName + "_Level" + iLevel + " = " + sArray + "[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eMinimum:
					sArray = "oaMinOf" + sVariableName;
					s += sHashTableDataLine( sVariableName, sAlias );
					s += "\t\t\tobject[] " + sArray + " = htd" + sVariableName + ".oaMinimum;\r\n";
					s += "\t\t\t" + sResultType + " MinOf" + sVariableName + "_Level" + iLevel + " = (" + sResultType + ")" + sArray + "[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eMaximum:
					sArray = "oaMaxOf" + sVariableName;
					s += sHashTableDataLine( sVariableName, sAlias );
					s += "\t\t\tobject[] " + sArray + " = htd" + sVariableName + ".oaMaximum;\r\n";
					s += "\t\t\t" + sResultType + " MaxOf" + sVariableName + "_Level" + iLevel + " = (" + sResultType + ")" + sArray + "[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eSum:
					sArray = "oaSumOf" + sVariableName;
					s += sHashTableDataLine( sVariableName, sAlias );
					s += "\t\t\tobject[] " + sArray + " = htd" + sVariableName + ".oaSum;\r\n";
					// A sum of Int16, Byte, SByte or UInt16 values can go on as an int (AggregateObject.Add),
					// so it is read as an Int32 by conversion.
					if (sResultType == "Int16" || sResultType == "Byte" || sResultType == "SByte" || sResultType == "UInt16")
						s += "\t\t\tInt32 SumOf" + sVariableName + "_Level" + iLevel + " = Convert.ToInt32(" + sArray + "[" + iLevel + "]);\r\n\r\n";
					else
						s += "\t\t\t" + sResultType + " SumOf" + sVariableName + "_Level" + iLevel + " = (" + sResultType + ")" + sArray + "[" + iLevel + "];\r\n\r\n";
					break;
				case eAggregate.eAverage:
					// Average and unknown kinds leave s empty and only assert in debug builds.
					// Inserting an empty string leaves the code unchanged.
					Debug.Assert(false);
					break;
				default:
					Debug.Assert(false);
					break;
			}

			InsertCode(ref sCode, iLocation, s);
		}

		/////////////////////////////////////////////////////////////////////////////

		// ISerializable implementation
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base values are written first. Because this class lists ISerializable again, the
			// interface call reaches this method rather than the base one.
			base.GetObjectData( info, context );
			try
			{
				info.AddValue( "CSharpAlgorithmsVersion", 2 );
			}
			catch( SerializationException e )
			{
				MessageBox.Show(e.ToString());
			}
		}
		// ISerializable constructor
		public CCSharpAlgorithms( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			try
			{
				int iVersion = info.GetInt32("CSharpAlgorithmsVersion" );
				// The base constructor has already loaded m_sCode and applied the ReportProperties
				// rename, so the namespaces are added to the updated text.
				if( iVersion < 2 )
				{
					InsertNamespaces();
				}
			}
			catch( Exception e )
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}
		// Called to InsertNamespaces
		//	This should only be done once when reading from an old file
		private void InsertNamespaces()
		{
			// Each call inserts directly after the first line, so the final order is reversed.
			// Where ends up first below that line and Algorithms last.
			InsertNamespace( "LanneZo.Algorithms" );
			InsertNamespace( "LanneZo.Controls" );
			InsertNamespace( "LanneZo.Metadata" );
			InsertNamespace( "LanneZo.Report" );
			InsertNamespace( "LanneZo.Where" );
		}
		// Check to see that this Namespace is not already there
		// Find the first "\r\n" and insert "using ....;\r\n"
		private void InsertNamespace( string Namespace )
		{
			string sUsing = "using " + Namespace + ";\r\n";
			// Only an exact match, including the "\r\n" ending, counts as present. A using written
			// with other spacing or with "\n" endings is added again.
			if( m_sCode.IndexOf( sUsing ) >= 0 )
				return;
			int i = m_sCode.IndexOf( "\r\n" );
			// Source without any "\r\n" is left unchanged, apart from a debug assert.
			if( i == -1 )
			{
				Debug.Assert( false );
				return;
			}
			StringBuilder sb = new StringBuilder( m_sCode );
			sb.Insert( i+2, sUsing );
			m_sCode = sb.ToString();
		}

		/////////////////////////////////////////////////////////////////////////////

		// Properties
		public static string sTable { get { return "C#.Algorithms"; } }
		public static string sLanguage { get { return "C#"; } }
		/// <summary>
		/// This name also serves as the file name in the synthetic compile error below.
		/// </summary>
		public override string Table { get { return CCSharpAlgorithms.sTable; } }
		public override string Language { get { return CCSharpAlgorithms.sLanguage; } }

		/////////////////////////////////////////////////////////////////////////////

		// Protected Methods

		protected override CompilerErrorCollection DoCompile()
		{
			// Clearing first means a failed compile leaves no earlier type or instance behind.
			// After any compile, InstantiateObject must run again before instance calls.
			m_assembly = null;
			m_typeofClass = null;
			m_oClass = null;
			
			CodeDomProvider provider = new CSharpCodeProvider();
			ICodeCompiler compiler = provider.CreateCompiler();
			CompilerParameters cp = new CompilerParameters();
			// The assembly is built and loaded into this process, with no output file to manage.
			cp.GenerateInMemory = true;
			foreach( String s in scReferencedAssemblies )
				cp.ReferencedAssemblies.Add( ResolveAssemblyPath(s) );
			// Added after the user list on every compile, from the startup folder, so the user
			// code can use types from that assembly.
			cp.ReferencedAssemblies.Add(Application.StartupPath + "\\LanneZo.dll");

			CompilerResults cr = compiler.CompileAssemblyFromSource( cp, sCode );
			// Warnings alone do not stop the build. Only errors return the collection.
			if( cr.Errors.HasErrors )
				return cr.Errors;
			m_assembly = cr.CompiledAssembly;
			// GetType returns null rather than throwing when the name is wrong, which is why the
			// null check follows.
			m_typeofClass = m_assembly.GetType( "CSharpAlgorithmsNamespace.CSharpAlgorithmsClass" );
			if( m_typeofClass == null )
			{
				// Reported as an ordinary compiler error so callers handle a wrong class name the
				// same way as a syntax error.
				CompilerError er = new CompilerError( CCSharpAlgorithms.sTable, 0, 0, "",
					"C# Algorithms namespace must be \"CSharpAlgorithmsNamespace\", class must be \"CSharpAlgorithmsClass\"" );
				CompilerErrorCollection cec = new CompilerErrorCollection();
				cec.Add( er );
				return cec;
			}
			return null;
		}
	};
}
