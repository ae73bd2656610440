/*
 * Models the pieces of a SQL WHERE clause as serializable objects that render their own text. A
 * WhereItemItem is one operand: a table and field reference, a Data value turned into SQL text by
 * its CSql, or literal text. A WhereItem joins two operands with a comparison operator, WhereAndOr
 * renders AND or OR, and WhereClause renders a fixed placeholder. Each type can be copied,
 * compared by value and serialized with a version number, so keys written under older names can
 * still be read. The CSql link is not serialized and has to be handed back through Fixup after
 * loading.
 */
using System;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using LanneZo.Where;
using System.Runtime.Serialization;

#pragma warning  disable 1591			// disable warnings on XML comments

namespace LanneZo.Where
{
	public class NamespaceDoc
	{
		public NamespaceDoc(){}
	}

	/// <summary>
	/// One operand of a comparison; Mode decides whether Text is built from Table and Field, is
	/// built from Data through the CSql, or is the stored text as set.
	/// </summary>
	[Serializable]
	public class WhereItemItem : ISerializable
	{
		public enum EMode
		{
			field,
			data,
			text
		}
		public EMode	Mode	{ get { return m_Mode;	} set { m_Mode = value; } }
		private EMode m_Mode	= EMode.field;

		public string Table	{ get { return m_sTable;	} set { m_sTable = value; } }
		private string	m_sTable = "";

		public string Field	{ get { return m_sField;	} set { m_sField = value; } }
		private string	m_sField = "";

		public object Data	{ get { return m_oData;	} set { m_oData = value;  } }
		/// <summary>
		/// Only used in data mode, where m_sql renders it as a SQL constant; it starts as an empty
		/// string rather than null.
		/// </summary>
		private object	m_oData = "";

		/// <summary>
		/// Cache of the last rendered text; the Text getter overwrites it in field and data modes,
		/// so a value given through the setter lasts only in text mode.
		/// </summary>
		private string	m_sText = "";

		/// <summary>
		/// Not written by GetObjectData, so a deserialized item has none until Fixup supplies it,
		/// and data mode's Text needs it.
		/// </summary>
		private CSql m_sql = null;
	
		/// <summary>
		/// The string constructor builds its own CSql, while the internal one shares the caller's.
		/// </summary>
		public WhereItemItem( string sConnection ) { m_sql = new CSql(sConnection,null); }
		internal WhereItemItem( CSql sql )	{ m_sql = sql; }
		public WhereItemItem( WhereItemItem o ) { Copy(o); }

		/// <summary>
		/// Field-by-field copy: the CSql and the Data object are shared with the source, not
		/// duplicated.
		/// </summary>
		public void Copy( WhereItemItem o ) 
		{
			m_Mode		= o.m_Mode;
			m_sTable	= o.m_sTable	;
			m_sField	= o.m_sField	;
			m_oData		= o.m_oData		;
			m_sText		= o.m_sText		;
			m_sql		= o.m_sql		;
		}

		/// <summary>
		/// Two nulls are equal and one null is not. m_sText is compared as cached, so for field or
		/// data items the result depends on when Text was last read on each side.
		/// </summary>
		public static bool ValueEquals( WhereItemItem o, WhereItemItem p )
		{
			if (o==null && p==null) return true; if (o==null || p==null) return false;  
			if (o.m_Mode != p.m_Mode) return false; 
			if (o.m_sTable != p.m_sTable) return false; 
			if (o.m_sField != p.m_sField) return false; 
			if (!object.Equals(o.m_oData, p.m_oData)) return false; 
			if (o.m_sText != p.m_sText) return false; 

			return true;
		}

		#region serializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// Version 2 stores the mode under the key Mode; the reading constructor still
				// accepts older streams.
				info.AddValue("WhereItemItemVersion", 2);
				info.AddValue("Mode", m_Mode);
				info.AddValue("sTable", m_sTable);
				info.AddValue("sField", m_sField);
				info.AddValue("oData", m_oData);
				info.AddValue("sText", m_sText);
			}
			catch(SerializationException e) { MessageBox.Show(e.ToString()); }
		}

		/// <summary>
		/// Shared keys are read first, then the mode key is picked by version: revision 1 or lower
		/// used eWhereItemItemMode. Any failure is shown in a message box and rethrown, so a bad
		/// stream still aborts loading.
		/// </summary>
		public WhereItemItem(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int rev = info.GetInt32("WhereItemItemVersion");
				m_sTable		= info.GetString("sTable");
				m_sField		= info.GetString("sField");
				m_oData			= info.GetValue("oData", typeof(object));
				m_sText			= info.GetString("sText");
				if (rev <= 1)
					m_Mode		= (EMode)info.GetValue("eWhereItemItemMode", typeof(EMode));
				else
					m_Mode		= (EMode)info.GetValue("Mode", typeof(EMode));

			} 
			catch (Exception e) { MessageBox.Show(e.ToString()); throw; }
		}
		#endregion serializable

		internal void Fixup(CSql sql) { m_sql = sql; }
		override public string ToString() { return Text; }
		public string Text 
		{
			get
			{
				// Example: field mode with Table "T" and Field "F" gives Helper.brackets("T"), a
				// dot, then Helper.brackets("F").
				switch(m_Mode)
				{
				case EMode.field:
					m_sText = Helper.brackets(m_sTable);
					m_sText += '.';
					m_sText += Helper.brackets(m_sField);
					break;

				case EMode.data:
					m_sText = m_sql.ToStringConstant(m_oData);
					break;

				// Text mode returns whatever was last assigned, unchanged.
				case EMode.text:
					break;

				default:
					Debug.Assert(false);
					break;
				}
				return m_sText;
			}
			set
			{
				m_sText = value;
			}
		}
	}

	/// <summary>
	/// A single condition: in auto mode lhs, operator and rhs are rendered together; in text mode
	/// the stored text is returned.
	/// </summary>
	[Serializable]
	public class WhereItem : ISerializable
	{
		public enum EFunction
		{
			none,
			equals,			// =
			notequals,		// <>
			greaterthan,	// >
			greaterthanorequals,	// >=
			lessthan,		// <
			lessthanorequals,	// <=
			like,			// like
			isnull,			// is null
			isnotnull,		// is not null
		}
		public enum EMode
		{
			auto,
			text
		}
		
		public EMode	Mode	{ get { return m_Mode;	} set { m_Mode = value; } }
		private EMode	m_Mode	= EMode.auto;

		public WhereItemItem	lhs	{ get { return m_lhs;	} set { m_lhs = value; } }
		private WhereItemItem	m_lhs	= null;

		public EFunction	Function	{ get { return m_Function;	} set { m_Function = value; } }
		private EFunction	m_Function	= EFunction.equals;

		public WhereItemItem	rhs	{ get { return m_rhs;	} set { m_rhs = value; } }
		private WhereItemItem	m_rhs	= null;

		private string	m_sText	= "";


		/// <summary>
		/// Both constructors create two fresh operands that share one CSql.
		/// </summary>
		public WhereItem( string sConnection ) { InitItemItems(new CSql(sConnection,null)); }
		internal WhereItem( CSql sql ) { InitItemItems(sql); }
		private void InitItemItems( CSql sql )
		{
			m_lhs	= new WhereItemItem(sql);
			m_rhs	= new WhereItemItem(sql);
		}
		public WhereItem( WhereItem o ) { Copy(o); }

		/// <summary>
		/// Unlike WhereItemItem.Copy, the operands are duplicated, so editing them leaves the
		/// source's operands alone; each copy still shares the source's CSql.
		/// </summary>
		public void Copy( WhereItem o ) 
		{
			m_Mode		= o.m_Mode;
			m_lhs		= new WhereItemItem(o.m_lhs);
			m_Function	= o.m_Function;
			m_rhs		= new WhereItemItem(o.m_rhs);
			m_sText		= o.m_sText;
		}
		
		public static bool ValueEquals( WhereItem o, WhereItem p )
		{
			if (o==null && p==null) return true; if (o==null || p==null) return false;  
			if (o.m_Mode != p.m_Mode) return false; 
			if (!WhereItemItem.ValueEquals(o.m_lhs,p.m_lhs)) return false; 
			if (o.m_Function != p.m_Function) return false; 
			if (!WhereItemItem.ValueEquals(o.m_rhs,p.m_rhs)) return false; 
			if (o.m_sText != p.m_sText) return false; 
			return true;
		}

		#region serializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("WhereItemVersion", 2);
				info.AddValue("Mode", m_Mode);
				info.AddValue("lhs", m_lhs);
				info.AddValue("Function", m_Function);
				info.AddValue("rhs", m_rhs);
				info.AddValue("sText", m_sText);
			}
			catch(SerializationException e) { MessageBox.Show(e.ToString()); }
		}

		/// <summary>
		/// Operands come back through their own serialization constructors without a CSql, so Fixup
		/// must follow. Revision 1 or lower stored mode and function under eWhereItemMode and
		/// eFunction.
		/// </summary>
		public WhereItem(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int rev = info.GetInt32("WhereItemVersion");
				m_lhs = (WhereItemItem)info.GetValue("lhs", typeof(WhereItemItem));
				m_rhs = (WhereItemItem)info.GetValue("rhs", typeof(WhereItemItem));
				m_sText = info.GetString("sText");
				if (rev <= 1)
				{
					m_Mode = (EMode)info.GetValue("eWhereItemMode", typeof(EMode));
					m_Function = (EFunction)info.GetValue("eFunction", typeof(EFunction));
				}
				else
				{
					m_Mode = (EMode)info.GetValue("Mode", typeof(EMode));
					m_Function = (EFunction)info.GetValue("Function", typeof(EFunction));
				}
			}
			catch (Exception e) { MessageBox.Show(e.ToString()); throw; }
		}
		#endregion serializable

		/// <summary>
		/// Hands the CSql to both operands, which therefore must both be set.
		/// </summary>
		internal void Fixup(CSql sql) { m_lhs.Fixup(sql); m_rhs.Fixup(sql); }

		override public string ToString() { return Text; }
		public string Text 
		{
			get
			{
				switch(Mode)
				{
				case EMode.auto:
					m_sText = lhs.Text;

					// Example: lhs text "a", greaterthan and rhs text "5" render as "a > 5".
					switch(Function)
					{
					case EFunction.equals:				m_sText += " = ";		break;
					case EFunction.notequals:			m_sText += " <> ";		break;
					case EFunction.greaterthan:			m_sText += " > ";		break;
					case EFunction.greaterthanorequals:	m_sText += " >= ";		break;
					case EFunction.lessthan:			m_sText += " < ";		break;
					case EFunction.lessthanorequals:	m_sText += " <= ";		break;
					case EFunction.like:				m_sText += " LIKE ";	break;
					case EFunction.isnull:				m_sText += " Is Null";	break;
					case EFunction.isnotnull:			m_sText += " Is Not Null";	break;
					// With none, only a single space separates the two operand texts.
					case EFunction.none:				m_sText += " ";			break;
					default:
						Debug.Assert(false);
						break;
					}

					// Null tests take no right operand, so isnull renders lhs text followed by "
					// Is Null" and rhs is skipped.
					if (Function!=EFunction.isnull && Function!=EFunction.isnotnull) m_sText += rhs.Text;
					break;

				case EMode.text:
					break;

				default:
					Debug.Assert(false);
					break;
				}
				return m_sText;
			}
			set
			{
				m_sText = value;
			}
		}
	}

	/// <summary>
	/// Stands for a nested group: it holds no state, renders as "(...)", and any two non-null
	/// instances compare equal.
	/// </summary>
	[Serializable]
	public class WhereClause : ISerializable
	{
		public WhereClause() {}

		public static bool ValueEquals( WhereClause o, WhereClause p )
		{
			if (o==null && p==null) return true; if (o==null || p==null) return false;  
			return true;
		}

		#region serializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("WhereClauseVersion", 1);
			}
			catch(SerializationException e) { MessageBox.Show(e.ToString()); }
		}

		public WhereClause(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int rev = info.GetInt32("WhereClauseVersion");
			}
			catch (Exception e) { MessageBox.Show(e.ToString()); throw; }
		}
		#endregion serializable

		override public string ToString() { return "(...)"; }
	}

	[Serializable]
	public class WhereAndOr : ISerializable
	{
		public enum EMode
		{
			and,
			or
		}

		public EMode Mode { get { return _Mode; } set { _Mode = value; } }
		private EMode _Mode = EMode.and;

		public WhereAndOr() {}
		public WhereAndOr(WhereAndOr o) { Mode = o.Mode; }

		public static bool ValueEquals( WhereAndOr o, WhereAndOr p )
		{
			if (o==null && p==null) return true; if (o==null || p==null) return false;  
			if (o.Mode != p.Mode) return false; 
			return true;
		}

		#region serializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("WhereAndOrVersion", 2);
				info.AddValue("Mode", Mode);
			}
			catch(SerializationException e) { MessageBox.Show(e.ToString()); }
		}

		/// <summary>
		/// Revision 1 or lower stored the mode under eAndOr.
		/// </summary>
		public WhereAndOr(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int rev = info.GetInt32("WhereAndOrVersion");
				if (rev <= 1)
					Mode = (EMode)info.GetValue("eAndOr", typeof(EMode));
				else
					Mode = (EMode)info.GetValue("Mode", typeof(EMode));
			} 
			catch (Exception e) { MessageBox.Show(e.ToString()); throw; }
		}
		#endregion serializable

		/// <summary>
		/// An unknown mode asserts in debug builds and falls back to AND.
		/// </summary>
		override public string ToString() 
		{ 
			if (Mode==EMode.and) return "AND";
			if (Mode==EMode.or) return "OR";
			Debug.Assert(false); return "AND";
		}
	}
}
