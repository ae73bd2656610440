/*
 * Supplies the Visual Basic form of the report script: a starter script, snippets for new
 * algorithms and variables, and compilation into an in-memory assembly. Each Insert method builds
 * a block of VB text and passes it to InsertCode, which puts it at the start of the caret's line
 * in the caller's string. DoCompile compiles sCode against the listed assemblies plus LanneZo.dll,
 * then looks up VBasicAlgorithmsNamespace.VBasicAlgorithmsClass by that exact name, so any edited
 * script must keep both names. Serialization adds a version number, and scripts saved before
 * version 2 get the LanneZo imports added when they are loaded.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using LanneZo;

namespace LanneZo
{
	[Serializable]
	class CVBasicAlgorithms : CAlgorithms, ISerializable
	{
		/// <summary>
		/// Uses the copy constructor, so the copy keeps this VB type rather than the base type.
		/// </summary>
		public override CAlgorithms CreateCopy()
		{
			return new CVBasicAlgorithms( this );
		}

		public CVBasicAlgorithms( CVBasicAlgorithms o )
			: base( o )
		{
		}

		/// <summary>
		/// The starter script declares the namespace and class that DoCompile searches for. It has
		/// empty print hooks and three ready members: dtNow returns the current time, PageNumber
		/// writes the page number into the format's text, and PageCount writes the report's page
		/// count there.
		/// </summary>
		public CVBasicAlgorithms()
		{
			sCode =
			"Imports LanneZo" + "\r\n" +
			"Imports LanneZo.Where" + "\r\n" +
			"Imports LanneZo.Report" + "\r\n" +
			"Imports LanneZo.Metadata" + "\r\n" +
			"Imports LanneZo.Controls" + "\r\n" +
			"Imports LanneZo.Algorithms" + "\r\n" +
			"Imports System" + "\r\n" +
			"Imports System.Drawing" + "\r\n" +
			"Imports System.Drawing.Drawing2D" + "\r\n" +
			"Imports System.Collections" + "\r\n" +
			"Imports System.Windows.Forms" + "\r\n" +
			"\r\n" +
			"Namespace VBasicAlgorithmsNamespace" + "\r\n" +
			"\r\n" +
			"Public Class VBasicAlgorithmsClass" + "\r\n" +
			"\r\n" +
			"'------------------------------------------------------------------------------" + "\r\n" +
			"\r\n" +
			"Public Sub New()" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"Public Sub Dispose()" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"'------------------------------------------------------------------------------" + "\r\n" +
			"\r\n" +
			"Public Sub OnBeginPrint( ByVal props As ReportProperties, ByVal args As OnBeginPrintArgs )" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"Public Sub OnEndPrint( ByVal props As ReportProperties, ByVal args As OnEndPrintArgs )" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"'------------------------------------------------------------------------------" + "\r\n" +
			"\r\n" +
			"Public Function dtNow( ByVal htData As Hashtable, ByVal props As ReportProperties ) As Date" + "\r\n" +
			"\tReturn Date.Now " + "\r\n" +
			"End Function" + "\r\n" +
			"\r\n" +
			"Public Sub PageNumber( ByVal htData As Hashtable, ByVal props As ReportProperties, ByVal format As CFormatControl )" + "\r\n" +
			"\tformat.sText = format.iPage.ToString" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"Public Sub PageCount( ByVal htData As Hashtable, ByVal props As ReportProperties, ByVal format As CFormatControl )" + "\r\n" +
			"\tformat.sText = props.report.PageCount.ToString" + "\r\n" +
			"End Sub" + "\r\n" +
			"\r\n" +
			"'------------------------------------------------------------------------------" + "\r\n" +
			"\r\n" +
			"End Class" + "\r\n" +
			"\r\n" +
			"End Namespace" + "\r\n"
			;
		}

		/// <summary>
		/// Moves iLocation back to the first character of its line and inserts sNew there, so a
		/// snippet always starts on a line of its own. With "ab\r\ncd" and iLocation 5 ('d'), the
		/// loop stops at 3 ('\n'), the step below gives 4, and sNew goes in before 'c'. A caret
		/// sitting on a '\n' gives the start of the following line.
		/// </summary>
		private void InsertCode( ref string sCode, int iLocation, string sNew )
		{
			// A caret at the end of sCode has no character under it, so it walks back like any
			// other character that is not '\n'; in empty code it stays at 0.
			while ( iLocation > 0 && ( iLocation == sCode.Length || sCode[iLocation] != '\n' ) )
				iLocation--;
			// Stepping past the '\n' that was found puts the text after the line break. When the
			// walk reached 0, the text goes at the very start instead.
			if ( iLocation > 0 )
				iLocation++;
			StringBuilder sb = new StringBuilder( sCode );
			sb.Insert( iLocation, sNew );
			sCode = sb.ToString();
		}

		/// <summary>
		/// Builds an empty member for a new algorithm. "void" gives a Sub, "String" gives a
		/// Function returning "", and any other type gives a Function returning 0. For example,
		/// "Int32" with the name Total gives "Public Function Total( ByVal htData As Hashtable,
		/// ByVal props As ReportProperties ) As Int32" with return 0 as its body.
		/// </summary>
		public override void InsertAlgorithmData( ref string sCode, int iLocation, string sResultType, string sAlgorithmName )
		{
			string s = "";

			switch ( sResultType )
			{
				case "String":
					s +=
						"Public Function " + sAlgorithmName + "( ByVal htData As Hashtable, ByVal props As ReportProperties ) As " + sResultType + "\r\n" +
						"\treturn \"\"\r\n" +
						"End Function\r\n" +
						"\r\n"
						;
					break;

				// This label is written before "void", but C# takes default only when no other
				// label matches, whatever the order.
				default:
					s +=
						"Public Function " + sAlgorithmName + "( ByVal htData As Hashtable, ByVal props As ReportProperties ) As " + sResultType + "\r\n" +
						"\treturn 0\r\n" +
						"End Function\r\n" +
						"\r\n"
						;
					break;

				case "void":
					s +=
						"Public Sub " + sAlgorithmName + "( ByVal htData As Hashtable, ByVal props As ReportProperties )\r\n" +
						"End Sub\r\n" +
						"\r\n"
						;
					break;
			}

			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// The format snippets differ only in the parameter type, CFormatSection here and
		/// CFormatControl in the next method. Each ends with a blank line so that the next member
		/// stays separate.
		/// </summary>
		public override void InsertAlgorithmFormatSection( ref string sCode, int iLocation, string sAlgorithmName )
		{
			string sNew =
				"Public Sub " + sAlgorithmName + "( ByVal htData As Hashtable, ByVal props As ReportProperties, ByVal format As CFormatSection )\r\n" +
				"End Sub\r\n" +
				"\r\n"
				;
			InsertCode( ref sCode, iLocation, sNew );
		}

		public override void InsertAlgorithmFormatControl( ref string sCode, int iLocation, string sAlgorithmName )
		{
			string sNew =
				"Public Sub " + sAlgorithmName + "( ByVal htData As Hashtable, ByVal props As ReportProperties, ByVal format As CFormatControl )\r\n" +
				"End Sub\r\n" +
				"\r\n"
				;
			InsertCode( ref sCode, iLocation, sNew );
		}

		public override void InsertAlgorithmOnSetConnection( ref string sCode, int iLocation )
		{
			string sNew =
				"Public Sub OnSetConnection( ByVal props As ReportProperties, ByVal args As OnSetConnectionArgs )" + "\r\n" +
				"End Sub" + "\r\n" +
				"\r\n"
				;
			InsertCode( ref sCode, iLocation, sNew );
		}

		public override void InsertAlgorithmOnBeginPrint( ref string sCode, int iLocation )
		{
			string sNew =
				"Public Sub OnBeginPrint( ByVal props As ReportProperties, ByVal args As OnBeginPrintArgs )" + "\r\n" +
				"End Sub" + "\r\n" +
				"\r\n"
				;
			InsertCode( ref sCode, iLocation, sNew );
		}

		public override void InsertAlgorithmOnEndPrint( ref string sCode, int iLocation )
		{
			string sNew =
				"Public Sub OnEndPrint( ByVal props As ReportProperties, ByVal args As OnEndPrintArgs )" + "\r\n" +
				"End Sub" + "\r\n" +
				"\r\n"
				;
			InsertCode( ref sCode, iLocation, sNew );
		}

		/// <summary>
		/// Emits two Dim lines for use inside a member body. For variable Qty, alias Q and type
		/// Int32, the first line fetches htData("Q") as the CHashTableData htdQty, and the second
		/// declares Qty As Int32 = CType( htdQty.oData, Int32 ).
		/// </summary>
		public override void InsertVariableData( ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias )
		{
			string s = "";

			s +=
				"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
				"\tDim " + sVariableName + " As " + sResultType + " = CType( htd" + sVariableName + ".oData, " + sResultType + " )" + "\r\n"
				;

			s += "\r\n";

			InsertCode( ref sCode, iLocation, s );
		}

		/// <summary>
		/// Emits Dim lines that read one aggregate value for group level iLevel from a per-level
		/// array, so iLevel must be a valid index of that array. Names are built from the kind, the
		/// variable and the level: eMaximum on Price at level 1 gives oaMaxOfPrice and
		/// MaxOfPrice_Level1. eCountRecords reads the shared CountOfRecords array and uses neither
		/// sVariableName nor sAlias.
		/// </summary>
		public override void InsertVariableAggregate( ref string sCode, int iLocation, string sResultType, string sVariableName, string sAlias, eAggregate eAggregate, int iLevel )
		{
			string s = "";
			string sArrayName = "";

			switch ( eAggregate )
			{
				case eAggregate.eCountRecords:
					s +=
						"\tDim iaCountOfRecords As Integer() = CType( htData( \"CountOfRecords\" ), Integer() )" + "\r\n" +
						"\tDim iCountOfRecords_Level" + iLevel + " As Integer = iaCountOfRecords(" + iLevel + ")" + "\r\n"
						;
					s += "\r\n";
					break;

				case eAggregate.eCountData:
					sArrayName = "iaCountOfDataIn" + sVariableName;
					s +=
						"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
						"\tDim " + sArrayName + " As Integer() = htd" + sVariableName + ".iaCountData" + "\r\n" +
						"\tDim iCountOfDataIn" + sVariableName + "_Level" + iLevel + " As Integer = " + sArrayName + "(" + iLevel + ")" + "\r\n"
						;
					s += "\r\n";
					break;

				case eAggregate.eCountNull:
					sArrayName = "iaCountOfNullIn" + sVariableName;
					s +=
						"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
						"\tDim " + sArrayName + " As Integer() = htd" + sVariableName + ".iaCountNull" + "\r\n" +
						"\tDim iCountOfNullIn" + sVariableName + "_Level" + iLevel + " As Integer = " + sArrayName + "(" + iLevel + ")" + "\r\n"
						;
					s += "\r\n";
					break;

				// The minimum, maximum and sum arrays hold Object, so the chosen element is
				// converted with CType. The count arrays are already Integer and need no
				// conversion.
				case eAggregate.eMinimum:
					sArrayName = "oaMinOf" + sVariableName;
					s +=
						"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
						"\tDim " + sArrayName + " As Object() = htd" + sVariableName  + ".oaMinimum" + "\r\n" +
						"\tDim MinOf" + sVariableName + "_Level" + iLevel + " As " + sResultType + " = CType( " + sArrayName + "(" + iLevel + "), " + sResultType + " )" + "\r\n"
						;
					s += "\r\n";
					break;

				case eAggregate.eMaximum:
					sArrayName = "oaMaxOf" + sVariableName;
					s +=
						"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
						"\tDim " + sArrayName + " As Object() = htd" + sVariableName + ".oaMaximum" + "\r\n" +
						"\tDim MaxOf" + sVariableName + "_Level" + iLevel + " As " + sResultType + " = CType( " + sArrayName + "(" + iLevel + "), " + sResultType + " )" + "\r\n"
						;
					s += "\r\n";
					break;

				case eAggregate.eSum:
					sArrayName = "oaSumOf" + sVariableName;
					s +=
						"\tDim htd" + sVariableName + " As CHashTableData = CType( htData( \"" + sAlias + "\"), CHashTableData )" + "\r\n" +
						"\tDim " + sArrayName + " As Object() = htd" + sVariableName + ".oaSum" + "\r\n"
						;
					// A sum of Int16, Byte, SByte or UInt16 values can go on as an Integer
					// (AggregateObject.Add), so it is read as an Int32 by conversion.
					if ( sResultType == "Int16" || sResultType == "Byte" || sResultType == "SByte" || sResultType == "UInt16" )
						s += "\tDim SumOf" + sVariableName + "_Level" + iLevel + " As Int32 = CInt( " + sArrayName + "(" + iLevel + ") )" + "\r\n";
					else
						s += "\tDim SumOf" + sVariableName + "_Level" + iLevel + " As " + sResultType + " = CType( " + sArrayName + "(" + iLevel + "), " + sResultType + " )" + "\r\n";
					s += "\r\n";
					break;

				// For eAverage and any unknown kind there is only a debug assert. s stays empty,
				// so InsertCode inserts nothing.
				case eAggregate.eAverage:
					Debug.Assert( false );
					break;

				default:
					Debug.Assert( false );
					break;
			}

			InsertCode( ref sCode, iLocation, s );
		}

		#region Serializable Support

		/// <summary>
		/// Version 2 tells the deserializing constructor that the script already carries the
		/// LanneZo imports.
		/// </summary>
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base class writes its data first. A SerializationException from adding the
			// version is shown in a message box and is not rethrown.
			base.GetObjectData( info, context );
			try
			{
				info.AddValue( "VBasicAlgorithmsVersion", 2 );
			}
			catch ( SerializationException e )
			{
				MessageBox.Show( e.ToString() );
			}
		}

		/// <summary>
		/// GetInt32 throws when the version entry is missing. Every failure is shown in a message
		/// box and then rethrown, so the load still fails.
		/// </summary>
		public CVBasicAlgorithms( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			try
			{
				int iVersion = info.GetInt32( "VBasicAlgorithmsVersion" );

				// Files saved before version 2 lack the LanneZo.* imports, so they are added
				// on load.
				if ( iVersion < 2 )
					InsertNamespaces();
			}
			catch ( Exception e )
			{
				MessageBox.Show( e.ToString() );
				throw;
			}
		}

		/// <summary>
		/// Each import goes in right after the first line, so the last one inserted ends up first.
		/// LanneZo.Where ends up above LanneZo.Report, and so on.
		/// </summary>
		private void InsertNamespaces()
		{
			InsertNamespace( "LanneZo.Algorithms" );
			InsertNamespace( "LanneZo.Controls" );
			InsertNamespace( "LanneZo.Metadata" );
			InsertNamespace( "LanneZo.Report" );
			InsertNamespace( "LanneZo.Where" );
		}

		/// <summary>
		/// Puts the import right after the first CRLF of m_sCode, which makes it the second line.
		/// If m_sCode has no CRLF at all, only the debug assert fires and the code stays unchanged.
		/// </summary>
		private void InsertNamespace( string Namespace )
		{
			// if it's already there, don't insert it.
			string sImport = "Imports " + Namespace + "\r\n";
			if ( m_sCode.IndexOf( sImport ) >= 0 )
				return;

			int i = m_sCode.IndexOf( "\r\n" );
			if ( i == -1 )
				Debug.Assert( false );
			else
			{
				StringBuilder sb = new StringBuilder( m_sCode );
				// Adding 2 skips both characters of the CRLF pair, so the import starts a new line
				// instead of splitting the pair.
				sb.Insert( i + 2, sImport );
				m_sCode = sb.ToString();
			}
		}
		#endregion

		/// <summary>
		/// These static properties give the same names as the Table and Language overrides, and no
		/// instance is needed to read them.
		/// </summary>
		public static string sTable
		{
			get { return "VB.Algorithms"; }
		}

		public static string sLanguage
		{
			get { return "VB"; }
		}

		public override string Table
		{
			get { return "VB.Algorithms"; }
		}

		public override string Language
		{
			get { return "VB"; }
		}

		/// <summary>
		/// Clears the assembly, type and instance first, so a failed compile leaves none of the
		/// earlier results. Returns null on success. Otherwise it returns the compiler's errors, or
		/// a single error of its own when the script compiles but lacks the expected class.
		/// </summary>
		protected override System.CodeDom.Compiler.CompilerErrorCollection DoCompile()
		{
			m_assembly = null;
			m_typeofClass = null;
			m_oClass = null;

			Microsoft.VisualBasic.VBCodeProvider provider = new Microsoft.VisualBasic.VBCodeProvider();
			System.CodeDom.Compiler.ICodeCompiler compiler = provider.CreateCompiler();
			System.CodeDom.Compiler.CompilerParameters compilerparams = new System.CodeDom.Compiler.CompilerParameters();
			compilerparams.GenerateInMemory = true;

			// Each entry in scReferencedAssemblies is turned into a path by ResolveAssemblyPath
			// before it is referenced.
			foreach ( string s in scReferencedAssemblies )
				compilerparams.ReferencedAssemblies.Add( ResolveAssemblyPath( s ) );

			// LanneZo.dll is loaded from the application's startup folder, so scripts can
			// reach the report types named in the Imports.
			compilerparams.ReferencedAssemblies.Add( System.Windows.Forms.Application.StartupPath + "\\LanneZo.dll" );

			System.CodeDom.Compiler.CompilerResults results = compiler.CompileAssemblyFromSource( compilerparams, sCode );

			if ( results.Errors.HasErrors )
				return results.Errors;
			else
			{
				m_assembly = results.CompiledAssembly;
				m_typeofClass = m_assembly.GetType( "VBasicAlgorithmsNamespace.VBasicAlgorithmsClass" );

				if ( m_typeofClass == null )
				{
					System.CodeDom.Compiler.CompilerError er =
						new System.CodeDom.Compiler.CompilerError( "VB.Algorithms", 0, 0, "",
						"VB Algorithms namespace must be \"VBasicAlgorithmsNamespace\", class must be \"VBasicAlgorithmsClass\"" );

					System.CodeDom.Compiler.CompilerErrorCollection errs = new System.CodeDom.Compiler.CompilerErrorCollection();
					errs.Add( er );
					return errs;
				}

				return null;
			}
		}
	}
}
