/*
 * Holds one column of a table's primary key: the catalog, schema, table and column names, the
 * column Guid and property ID, and an ordinal. It is filled from a positional DataRow, copied from
 * another instance, or rebuilt from named serialization data with a version number. ValueEquals
 * compares all seven values. The explicit IEditableObject methods snapshot the values at the first
 * BeginEdit, restore them on CancelEdit or drop them on EndEdit, and raise EditCalled on every
 * call.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;

namespace LanneZo.Metadata
{
	/// <summary>
	/// As an ISerializable type, it is stored only through GetObjectData and the matching
	/// constructor, so a new field needs a line in both.
	/// </summary>
	[Serializable]
	public class PrimaryKeyInfo : System.Runtime.Serialization.ISerializable, System.ComponentModel.IEditableObject, BindableEditableObject.IBindableEditableObject
	{
		private string	_TableCatalog;
		private string	_TableSchema;
		private string	_TableName;
		private string	_ColumnName;
		private System.Guid _guidColumn;
		private ulong	_ColumnPropID;
		private ulong	_Ordinal;

		public string TableCatalog { get { return _TableCatalog; } set { _TableCatalog = value; } }
		public string TableSchema { get { return _TableSchema; } set { _TableSchema = value; } }
		public string TableName { get { return _TableName; } set { _TableName = value; } }
		public string ColumnName { get { return _ColumnName; } set { _ColumnName = value; } }
		public System.Guid guidColumn { get { return _guidColumn; } set { _guidColumn = value; } }
		public ulong ColumnPropID { get { return _ColumnPropID; } set { _ColumnPropID = value; } }
		public ulong Ordinal { get { return _Ordinal; } set { _Ordinal = value; } }

		#region constructors
		public PrimaryKeyInfo()
		{
		}
		
		public PrimaryKeyInfo( PrimaryKeyInfo o )
		{
			Copy( o );
		}

		/// <summary>
		/// Overwrites all seven values from o, which must not be null. The edit state and event
		/// handlers are left alone, so a rollback keeps subscribers.
		/// </summary>
		public void Copy( PrimaryKeyInfo o )
		{
			TableCatalog = o.TableCatalog;
			TableSchema = o.TableSchema;
			TableName = o.TableName;
			ColumnName = o.ColumnName;
			guidColumn = o.guidColumn;
			ColumnPropID = o.ColumnPropID;
			Ordinal = o.Ordinal;
		}

		/// <summary>
		/// Cells 0 to 6 map to the properties in declaration order, and DBNull gives an empty
		/// string, Guid.Empty or 0. Cells 5 and 6 must hold boxed longs, or unboxing throws
		/// InvalidCastException.
		/// </summary>
		internal PrimaryKeyInfo( DataRow o )
		{
			TableCatalog = o[ 0] is System.DBNull ? string.Empty : (string) o[ 0];
			TableSchema = o[ 1] is System.DBNull ? string.Empty : (string) o[ 1];
			TableName = o[ 2] is System.DBNull ? string.Empty : (string) o[ 2];
			ColumnName = o[ 3] is System.DBNull ? string.Empty : (string) o[ 3];
			guidColumn = o[ 4] is System.DBNull ? System.Guid.Empty : (System.Guid) o[ 4];
			ColumnPropID = o[ 5] is System.DBNull ? (ulong) 0 : (ulong) (long) o[ 5];
			Ordinal = (ulong) (o[ 6] is System.DBNull ? (long) 0 : (long) o[ 6]);
		}
		#endregion constructors

		#region comparison functions
		/// <summary>
		/// Returns true only for the same runtime type with all seven values equal. A null name and
		/// an empty name count as different, so a default-constructed key never matches one read
		/// from DBNull cells.
		/// </summary>
		public virtual bool ValueEquals( PrimaryKeyInfo o )
		{
			if ( o == null ) return false;
			if ( GetType() != o.GetType() ) return false;

			if ( TableCatalog != o.TableCatalog ) return false;
			if ( TableSchema != o.TableSchema ) return false;
			if ( TableName != o.TableName ) return false;
			if ( ColumnName != o.ColumnName ) return false;
			if ( guidColumn != o.guidColumn ) return false;
			if ( ColumnPropID != o.ColumnPropID ) return false;
			if ( Ordinal != o.Ordinal ) return false;

			return true;
		}
		#endregion comparison functions

		#region ISerializable Members
		/// <summary>
		/// The keys and value types written here must match what the deserialization constructor
		/// reads. A SerializationException is shown and not rethrown, and the edit flag and backup
		/// are never written.
		/// </summary>
		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				info.AddValue( "PrimaryKeyInfoVersion", 1 );
				info.AddValue( "TableCatalog", TableCatalog );
				info.AddValue( "TableSchema", TableSchema );
				info.AddValue( "TableName", TableName );
				info.AddValue( "ColumnName", ColumnName );
				info.AddValue( "guidColumn", guidColumn );
				info.AddValue( "ColumnPropID", ColumnPropID );
				info.AddValue( "Ordinal", Ordinal );
			}
			catch( System.Runtime.Serialization.SerializationException ex )
			{
				MessageBox.Show( ex.ToString() );
			}
		}

		/// <summary>
		/// Any failure is shown in a message box and rethrown, so the load fails.
		/// </summary>
		public PrimaryKeyInfo( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				// A missing version key fails here, before any property is assigned, and the catch
				// reports it.
				int nVersion = info.GetInt32( "PrimaryKeyInfoVersion" );
				TableCatalog = info.GetString( "TableCatalog" );
				TableSchema = info.GetString( "TableSchema" );
				TableName = info.GetString( "TableName" );
				ColumnName = info.GetString( "ColumnName" );
				guidColumn = ( System.Guid ) info.GetValue( "guidColumn", typeof( System.Guid ) );
				ColumnPropID = info.GetUInt64( "ColumnPropID" );
				Ordinal = info.GetUInt64( "Ordinal" );
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.ToString() );
				throw;
			}
		}
		#endregion ISerializable Members

		#region IEditableObject Members
		/// <summary>
		/// Keeps the snapshot from the first BeginEdit until CancelEdit or EndEdit, so repeated
		/// BeginEdit calls do not replace it.
		/// </summary>
		bool bInTransaction = false;
		PrimaryKeyInfo backup = null;

		void System.ComponentModel.IEditableObject.BeginEdit()
		{
			if( !bInTransaction )
			{
				backup = new PrimaryKeyInfo( this );
				bInTransaction = true;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.BeginEdit ) );
		}

		void System.ComponentModel.IEditableObject.CancelEdit()
		{
			if( bInTransaction )
			{
				// Puts back the values held at the first BeginEdit, discarding every change made
				// since.
				Copy( backup );
				backup = null;
				bInTransaction = false;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.CancelEdit ) );
		}

		void System.ComponentModel.IEditableObject.EndEdit()
		{
			if( bInTransaction )
			{
				backup = null;
				bInTransaction = false;
			}
			// The event is raised even when no edit was open.
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.EndEdit ) );
		}

		public event BindableEditableObject.EditCalledEventHandler EditCalled;
		#endregion IEditableObject Members
	}
}
