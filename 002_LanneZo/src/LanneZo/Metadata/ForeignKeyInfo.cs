/*
 * Holds one foreign key column pair. For the referenced side it stores the catalog, schema, table,
 * column, Guid and property ID, and the same six values for the referencing side, plus an ordinal
 * and the update and delete rules as text. Values come from a positional DataRow, from another
 * instance through Copy, or from serialization data keyed by name with a version number.
 * ValueEquals compares all 15 values. The explicit IEditableObject methods snapshot, restore or
 * drop the values, and raise EditCalled on each call.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;

namespace LanneZo.Metadata
{
	/// <summary>
	/// With ISerializable, only what GetObjectData adds is stored, so a new field needs a line
	/// there and in the deserialization constructor.
	/// </summary>
	[Serializable]
	public class ForeignKeyInfo : System.Runtime.Serialization.ISerializable, System.ComponentModel.IEditableObject, BindableEditableObject.IBindableEditableObject
	{
		private string	_PKTableCatalog;
		private string	_PKTableSchema;
		private string	_PKTableName;
		private string	_PKColumnName;
		private System.Guid _guidPKColumn;
		private ulong	_PKColumnPropID;
		private string	_FKTableCatalog;
		private string	_FKTableSchema;
		private string	_FKTableName;
		private string	_FKColumnName;
		private System.Guid _guidFKColumn;
		private ulong	_FKColumnPropID;
		private ulong	_Ordinal;
		private string	_UpdateRule;
		private string	_DeleteRule;

		public string PKTableCatalog { get { return _PKTableCatalog; } set { _PKTableCatalog = value; } }
		public string PKTableSchema { get { return _PKTableSchema; } set { _PKTableSchema = value; } }
		public string PKTableName { get { return _PKTableName; } set { _PKTableName = value; } }
		public string PKColumnName { get { return _PKColumnName; } set { _PKColumnName = value; } }
		public System.Guid guidPKColumn { get { return _guidPKColumn; } set { _guidPKColumn = value; } }
		public ulong PKColumnPropID { get { return _PKColumnPropID; } set { _PKColumnPropID = value; } }
		public string FKTableCatalog { get { return _FKTableCatalog; } set { _FKTableCatalog = value; } }
		public string FKTableSchema { get { return _FKTableSchema; } set { _FKTableSchema = value; } }
		public string FKTableName { get { return _FKTableName; } set { _FKTableName = value; } }
		public string FKColumnName { get { return _FKColumnName; } set { _FKColumnName = value; } }
		public System.Guid guidFKColumn { get { return _guidFKColumn; } set { _guidFKColumn = value; } }
		public ulong FKColumnPropID { get { return _FKColumnPropID; } set { _FKColumnPropID = value; } }
		public ulong Ordinal { get { return _Ordinal; } set { _Ordinal = value; } }
		public string UpdateRule { get { return _UpdateRule; } set { _UpdateRule = value; } }
		public string DeleteRule { get { return _DeleteRule; } set { _DeleteRule = value; } }

		#region constructors
		public ForeignKeyInfo()
		{
		}
		
		public ForeignKeyInfo( ForeignKeyInfo o )
		{
			Copy( o );
		}

		/// <summary>
		/// Overwrites all 15 values from o, which must not be null. The edit flag, backup and event
		/// handlers stay as they were.
		/// </summary>
		public void Copy( ForeignKeyInfo o )
		{
			PKTableCatalog = o.PKTableCatalog;
			PKTableSchema = o.PKTableSchema;
			PKTableName = o.PKTableName;
			PKColumnName = o.PKColumnName;
			guidPKColumn = o.guidPKColumn;
			PKColumnPropID = o.PKColumnPropID;
			FKTableCatalog = o.FKTableCatalog;
			FKTableSchema = o.FKTableSchema;
			FKTableName = o.FKTableName;
			FKColumnName = o.FKColumnName;
			guidFKColumn = o.guidFKColumn;
			FKColumnPropID = o.FKColumnPropID;
			Ordinal = o.Ordinal;
			UpdateRule = o.UpdateRule;
			DeleteRule = o.DeleteRule;
		}

		/// <summary>
		/// Expects the row's cells in a fixed order: 0 to 5 for the PK side, 6 to 11 for the FK
		/// side, 12 for Ordinal, and 13 and 14 for the rules. DBNull becomes an empty string,
		/// Guid.Empty or 0, and any other cell must be boxed as the exact type it is cast to.
		/// </summary>
		internal ForeignKeyInfo( DataRow o )
		{
			PKTableCatalog = o[ 0] is System.DBNull ? string.Empty : (string) o[ 0];
			PKTableSchema = o[ 1] is System.DBNull ? string.Empty : (string) o[ 1];
			PKTableName = o[ 2] is System.DBNull ? string.Empty : (string) o[ 2];
			PKColumnName = o[ 3] is System.DBNull ? string.Empty : (string) o[ 3];
			guidPKColumn = o[ 4] is System.DBNull ? System.Guid.Empty : (System.Guid) o[ 4];
			// The cell is unboxed to long before the ulong conversion, so it must hold a long; a
			// boxed int throws InvalidCastException.
			PKColumnPropID = (ulong) (o[ 5] is System.DBNull ? (long) 0 : (long) o[ 5]);
			FKTableCatalog = o[ 6] is System.DBNull ? string.Empty : (string) o[ 6];
			FKTableSchema = o[ 7] is System.DBNull ? string.Empty : (string) o[ 7];
			FKTableName = o[ 8] is System.DBNull ? string.Empty : (string) o[ 8];
			FKColumnName = o[ 9] is System.DBNull ? string.Empty : (string) o[ 9];
			guidFKColumn = o[ 10] is System.DBNull ? System.Guid.Empty : (System.Guid) o[ 10];
			FKColumnPropID = (ulong) (o[ 11] is System.DBNull ? (long) 0 : (long) o[ 11]);
			Ordinal = (ulong) (o[ 12] is System.DBNull ? (long) 0 : (long) o[ 12]);
			// The rule text is kept exactly as it came from the row, with no check of its value.
			UpdateRule = o[ 13] is System.DBNull ? string.Empty : (string) o[ 13];
			DeleteRule = o[ 14] is System.DBNull ? string.Empty : (string) o[ 14];
		}
		#endregion constructors

		#region comparison functions
		/// <summary>
		/// Returns true only for the same runtime type with all 15 values equal. Strings compare
		/// ordinally and case-sensitively, and a null string does not equal an empty one, so a
		/// default-constructed instance differs from one read from DBNull cells.
		/// </summary>
		public virtual bool ValueEquals( ForeignKeyInfo o )
		{
			if ( o == null ) return false;
			if ( GetType() != o.GetType() ) return false;

			if ( PKTableCatalog != o.PKTableCatalog ) return false;
			if ( PKTableSchema != o.PKTableSchema ) return false;
			if ( PKTableName != o.PKTableName ) return false;
			if ( PKColumnName != o.PKColumnName ) return false;
			if ( guidPKColumn != o.guidPKColumn ) return false;
			if ( PKColumnPropID != o.PKColumnPropID ) return false;
			if ( FKTableCatalog != o.FKTableCatalog ) return false;
			if ( FKTableSchema != o.FKTableSchema ) return false;
			if ( FKTableName != o.FKTableName ) return false;
			if ( FKColumnName != o.FKColumnName ) return false;
			if ( guidFKColumn != o.guidFKColumn ) return false;
			if ( FKColumnPropID != o.FKColumnPropID ) return false;
			if ( Ordinal != o.Ordinal ) return false;
			if ( UpdateRule != o.UpdateRule ) return false;
			if ( DeleteRule != o.DeleteRule ) return false;

			return true;
		}
		
		#endregion comparison functions

		#region ISerializable Members
		/// <summary>
		/// Adds a version number and each property under its own name; these keys and types must
		/// stay in step with the deserialization constructor. The edit flag and backup are not
		/// written, so an open edit does not survive a round trip.
		/// </summary>
		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				info.AddValue( "ForeignKeyInfoVersion", 1 );
				info.AddValue( "PKTableCatalog", PKTableCatalog );
				info.AddValue( "PKTableSchema", PKTableSchema );
				info.AddValue( "PKTableName", PKTableName );
				info.AddValue( "PKColumnName", PKColumnName );
				info.AddValue( "guidPKColumn", guidPKColumn );
				info.AddValue( "PKColumnPropID", PKColumnPropID );
				info.AddValue( "FKTableCatalog", FKTableCatalog );
				info.AddValue( "FKTableSchema", FKTableSchema );
				info.AddValue( "FKTableName", FKTableName );
				info.AddValue( "FKColumnName", FKColumnName );
				info.AddValue( "guidFKColumn", guidFKColumn );
				info.AddValue( "FKColumnPropID", FKColumnPropID );
				info.AddValue( "Ordinal", Ordinal );
				info.AddValue( "UpdateRule", UpdateRule );
				info.AddValue( "DeleteRule", DeleteRule );
			}
			catch( System.Runtime.Serialization.SerializationException ex )
			{
				// The exception is shown and swallowed, so the call returns normally with only the
				// values added before it.
				MessageBox.Show( ex.ToString() );
			}
		}

		/// <summary>
		/// Any exception is shown in a message box and rethrown, so the load fails.
		/// </summary>
		public ForeignKeyInfo( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				// A stream without this key throws here, before any property is set, and the catch
				// below reports it.
				int nVersion = info.GetInt32( "ForeignKeyInfoVersion" );
				PKTableCatalog = info.GetString( "PKTableCatalog" );
				PKTableSchema = info.GetString( "PKTableSchema" );
				PKTableName = info.GetString( "PKTableName" );
				PKColumnName = info.GetString( "PKColumnName" );
				guidPKColumn = ( System.Guid ) info.GetValue( "guidPKColumn", typeof( System.Guid ) );
				PKColumnPropID = info.GetUInt64( "PKColumnPropID" );
				FKTableCatalog = info.GetString( "FKTableCatalog" );
				FKTableSchema = info.GetString( "FKTableSchema" );
				FKTableName = info.GetString( "FKTableName" );
				FKColumnName = info.GetString( "FKColumnName" );
				guidFKColumn = ( System.Guid ) info.GetValue( "guidFKColumn", typeof( System.Guid ) );
				FKColumnPropID = info.GetUInt64( "FKColumnPropID" );
				Ordinal = info.GetUInt64( "Ordinal" );
				UpdateRule = info.GetString( "UpdateRule" );
				DeleteRule = info.GetString( "DeleteRule" );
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
		/// Set by the first BeginEdit and cleared by CancelEdit or EndEdit. While it is set, a
		/// repeated BeginEdit keeps the first snapshot.
		/// </summary>
		bool bInTransaction = false;
		ForeignKeyInfo backup = null;

		void System.ComponentModel.IEditableObject.BeginEdit()
		{
			if( !bInTransaction )
			{
				// The snapshot is a full copy made through the copy constructor, which CancelEdit
				// later copies back.
				backup = new ForeignKeyInfo( this );
				bInTransaction = true;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.BeginEdit ) );
		}

		void System.ComponentModel.IEditableObject.CancelEdit()
		{
			if( bInTransaction )
			{
				// Restores every value to what it was at the first BeginEdit, then closes the
				// edit.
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
				// Committing only discards the snapshot, since the edited values are already in
				// place.
				backup = null;
				bInTransaction = false;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.EndEdit ) );
		}

		/// <summary>
		/// Raised by each IEditableObject call, whether or not an edit was open, with the kind of
		/// call in the arguments.
		/// </summary>
		public event BindableEditableObject.EditCalledEventHandler EditCalled;
		#endregion IEditableObject Members
	}
}
