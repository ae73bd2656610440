/*
 * Holds the metadata of one database column as 28 settable values, including a numeric type code
 * that DataTypeType turns into a .NET type. An instance is filled in one of three ways: from a
 * DataRow read by position, by copying another instance, or from serialization data that
 * GetObjectData wrote under named keys along with a version number. ValueEquals compares every
 * value. The explicit IEditableObject methods keep a snapshot taken at the first BeginEdit,
 * restore it on CancelEdit or drop it on EndEdit, and raise EditCalled on every call.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Because the class implements ISerializable, a formatter stores only what GetObjectData adds
	/// and rebuilds the object through the (SerializationInfo, StreamingContext) constructor. A new
	/// field must therefore be added to both, or it is lost on a round trip.
	/// </summary>
	[Serializable]
	public class ColumnInfo : System.Runtime.Serialization.ISerializable, System.ComponentModel.IEditableObject, BindableEditableObject.IBindableEditableObject
	{
		private string	_TableCatalog;
		private string	_TableSchema;
		private string	_TableName;
		private string	_ColumnName;
		private System.Guid _guidColumn;
		private ulong	_ColumnPropID;
		private ulong	_OrdinalPosition;
		private bool	_ColumnHasDefault;
		private string	_ColumnDefault;
		private ulong	_ColumnFlags;
		private bool	_IsNullable;
		/// <summary>
		/// A default-constructed column starts with code 3, which DataTypeType maps to Int32. The
		/// DataRow constructor overwrites this value, and sets 0 when the row holds DBNull.
		/// </summary>
		private ushort	_DataType = 3;
		private System.Guid _guidType;
		private ulong	_MaxLength;
		private ulong	_OctetLength;
		private ushort	_NumericPrecision;
		private short	_NumericScale;
		private ulong	_DateTimePrecision;
		private string	_CharSetCatalog;
		private string	_CharSetSchema;
		private string	_CharSetName;
		private string	_CollationCatalog;
		private string	_CollationSchema;
		private string	_CollationName;
		private string	_DomainCatalog;
		private string	_DomainSchema;
		private string	_DomainName;
		private string	_Description;

		public string TableCatalog { get { return _TableCatalog; } set { _TableCatalog = value; } }
		public string TableSchema { get { return _TableSchema; } set { _TableSchema = value; } }
		public string TableName { get { return _TableName; } set { _TableName = value; } }
		public string ColumnName { get { return _ColumnName; } set { _ColumnName = value; } }
		public System.Guid guidColumn { get { return _guidColumn; } set { _guidColumn = value; } }
		public ulong ColumnPropID { get { return _ColumnPropID; } set { _ColumnPropID = value; } }
		public ulong OrdinalPosition { get { return _OrdinalPosition; } set { _OrdinalPosition = value; } }
		public bool ColumnHasDefault { get { return _ColumnHasDefault; } set { _ColumnHasDefault = value; } }
		public string ColumnDefault { get { return _ColumnDefault; } set { _ColumnDefault = value; } }
		public ulong ColumnFlags { get { return _ColumnFlags; } set { _ColumnFlags = value; } }
		public bool IsNullable { get { return _IsNullable; } set { _IsNullable = value; } }
		public ushort DataType { get { return _DataType; } set { _DataType = value; } }
		public System.Guid guidType { get { return _guidType; } set { _guidType = value; } }
		public ulong MaxLength { get { return _MaxLength; } set { _MaxLength = value; } }
		public ulong OctetLength { get { return _OctetLength; } set { _OctetLength = value; } }
		public ushort NumericPrecision { get { return _NumericPrecision; } set { _NumericPrecision = value; } }
		public short NumericScale { get { return _NumericScale; } set { _NumericScale = value; } }
		public ulong DateTimePrecision { get { return _DateTimePrecision; } set { _DateTimePrecision = value; } }
		public string CharSetCatalog { get { return _CharSetCatalog; } set { _CharSetCatalog = value; } }
		public string CharSetSchema { get { return _CharSetSchema; } set { _CharSetSchema = value; } }
		public string CharSetName { get { return _CharSetName; } set { _CharSetName = value; } }
		public string CollationCatalog { get { return _CollationCatalog; } set { _CollationCatalog = value; } }
		public string CollationSchema { get { return _CollationSchema; } set { _CollationSchema = value; } }
		public string CollationName { get { return _CollationName; } set { _CollationName = value; } }
		public string DomainCatalog { get { return _DomainCatalog; } set { _DomainCatalog = value; } }
		public string DomainSchema { get { return _DomainSchema; } set { _DomainSchema = value; } }
		public string DomainName { get { return _DomainName; } set { _DomainName = value; } }
		public string Description { get { return _Description; } set { _Description = value; } }

		/// <summary>
		/// Maps the DataType code to a .NET type through the switch below, and several codes share
		/// one result. For example, 8, 129 and 130 all give string, and 7, 133, 134 and 135 all
		/// give DateTime. Callers must be ready for null.
		/// </summary>
		public System.Type DataTypeType
		{
			get
			{
				switch ( DataType ) 
				{
					case 2: return typeof( Int16 );
					case 3: return typeof( Int32 );
					case 4: return typeof( Single );
					case 5: return typeof( Double );
					case 6: return typeof( decimal );
					case 7: return typeof( DateTime );
					case 8: return typeof( string );
					// A code that breaks out of the switch is treated like an unlisted code and
					// reaches the message box below. Codes 10, 12, 13, 15, 128, 132, 136 and 137
					// behave the same way.
					case 9: break;
					case 10: break;
					case 11: return typeof( bool );
					case 12: break;
					case 13: break;
					case 14: return typeof( decimal );
					case 15: break;
					case 16: return typeof( SByte );
					case 17: return typeof( Byte );
					case 18: return typeof( UInt16 );
					case 19: return typeof( UInt32 );
					case 20: return typeof( Int64 );
					case 21: return typeof( UInt64 );
					case 72: return typeof( System.Guid );
					case 128: break;
					case 129: return typeof( string );
					case 130: return typeof( string );
					case 131: return typeof( decimal );
					case 132: break;
					case 133: return typeof( DateTime );
					case 134: return typeof( DateTime );
					case 135: return typeof( DateTime );
					case 136: break;
					case 137: break;
					// Codes 138 and 139 return null at once, without the message box that other
					// unmapped codes show.
					case 138: return null;
					case 139: return null;
				}
				// Reached for every unlisted code and for the listed codes that break. For
				// example, a column read from a row whose type cell was DBNull has code 0, so it
				// shows "0" in a modal box titled Unknown DataType and then yields null.
				MessageBox.Show( DataType.ToString(), "Unknown DataType" );
				return null;
			}
		}
		#region constructors
		public ColumnInfo()
		{
		}
		
		/// <summary>
		/// Copy constructor, used by BeginEdit to take the snapshot that CancelEdit later restores.
		/// </summary>
		public ColumnInfo( ColumnInfo o )
		{
			Copy( o );
		}

		/// <summary>
		/// Assigns every property from o, replacing all 28 values, so o must not be null. It does
		/// not touch the edit flag, the backup or the EditCalled handlers, so restoring from a
		/// backup keeps the current subscribers.
		/// </summary>
		public void Copy( ColumnInfo o )
		{
			TableCatalog = o.TableCatalog;
			TableSchema = o.TableSchema;
			TableName = o.TableName;
			ColumnName = o.ColumnName;
			guidColumn = o.guidColumn;
			ColumnPropID = o.ColumnPropID;
			OrdinalPosition = o.OrdinalPosition;
			ColumnHasDefault = o.ColumnHasDefault;
			ColumnDefault = o.ColumnDefault;
			ColumnFlags = o.ColumnFlags;
			IsNullable = o.IsNullable;
			DataType = o.DataType;
			guidType = o.guidType;
			MaxLength = o.MaxLength;
			OctetLength = o.OctetLength;
			NumericPrecision = o.NumericPrecision;
			NumericScale = o.NumericScale;
			DateTimePrecision = o.DateTimePrecision;
			CharSetCatalog = o.CharSetCatalog;
			CharSetSchema = o.CharSetSchema;
			CharSetName = o.CharSetName;
			CollationCatalog = o.CollationCatalog;
			CollationSchema = o.CollationSchema;
			CollationName = o.CollationName;
			DomainCatalog = o.DomainCatalog;
			DomainSchema = o.DomainSchema;
			DomainName = o.DomainName;
			Description = o.Description;
		}

		/// <summary>
		/// Reads a row whose cells come in a fixed order, 0 to 27, matching the property order.
		/// DBNull becomes an empty string, Guid.Empty, 0 or false, so a column built here never
		/// holds null strings. Each non-null cell must be boxed as the exact type it is cast to, or
		/// unboxing throws InvalidCastException.
		/// </summary>
		internal ColumnInfo( DataRow o )
		{
			TableCatalog = o[ 0] is System.DBNull ? string.Empty : (string) o[ 0];
			TableSchema = o[ 1] is System.DBNull ? string.Empty : (string) o[ 1];
			TableName = o[ 2] is System.DBNull ? string.Empty : (string) o[ 2];
			ColumnName = o[ 3] is System.DBNull ? string.Empty : (string) o[ 3];
			guidColumn = o[ 4] is System.DBNull ? System.Guid.Empty : (System.Guid) o[ 4];
			// The value is unboxed to long and then converted to ulong. A boxed int cell therefore
			// throws here, even though its value would fit.
			ColumnPropID = o[ 5] is System.DBNull ? (ulong) 0 : (ulong) (long) o[ 5];
			OrdinalPosition = (ulong) (o[ 6] is System.DBNull ? (long) 0 : (long) o[ 6]);
			ColumnHasDefault = o[ 7] is System.DBNull ? false : (bool) o[ 7];
			ColumnDefault = o[ 8] is System.DBNull ? string.Empty : (string) o[ 8];
			ColumnFlags = (ulong) (o[ 9] is System.DBNull ? (long) 0 : (long) o[ 9]);
			IsNullable = o[ 10] is System.DBNull ? false : (bool) o[ 10];
			// This cell must hold a boxed int, which is then narrowed to ushort; a boxed ushort or
			// long would fail to unbox.
			DataType = o[ 11] is System.DBNull ? (ushort) 0 : (ushort) (int) o[ 11];
			guidType = o[ 12] is System.DBNull ? System.Guid.Empty : (System.Guid) o[ 12];
			MaxLength = (ulong) (o[ 13] is System.DBNull ? (long) 0 : (long) o[ 13]);
			OctetLength = (ulong) (o[ 14] is System.DBNull ? (long) 0 : (long) o[ 14]);
			NumericPrecision = o[ 15] is System.DBNull ? (ushort) 0 : (ushort) (int) o[ 15];
			// Here the cell is unboxed straight to short, so it must already be a boxed short.
			NumericScale = o[ 16] is System.DBNull ? (short) 0 : (short) o[ 16];
			DateTimePrecision = (ulong) (o[ 17] is System.DBNull ? (long) 0 : (long) o[ 17]);
			CharSetCatalog = o[ 18] is System.DBNull ? string.Empty : (string) o[ 18];
			CharSetSchema = o[ 19] is System.DBNull ? string.Empty : (string) o[ 19];
			CharSetName = o[ 20] is System.DBNull ? string.Empty : (string) o[ 20];
			CollationCatalog = o[ 21] is System.DBNull ? string.Empty : (string) o[ 21];
			CollationSchema = o[ 22] is System.DBNull ? string.Empty : (string) o[ 22];
			CollationName = o[ 23] is System.DBNull ? string.Empty : (string) o[ 23];
			DomainCatalog = o[ 24] is System.DBNull ? string.Empty : (string) o[ 24];
			DomainSchema = o[ 25] is System.DBNull ? string.Empty : (string) o[ 25];
			DomainName = o[ 26] is System.DBNull ? string.Empty : (string) o[ 26];
			Description = o[ 27] is System.DBNull ? string.Empty : (string) o[ 27];
		}
		#endregion constructors

		#region comparison functions
		/// <summary>
		/// Returns true only when o has the same runtime type and all 28 values match. The values
		/// are checked in declaration order, returning early at the first difference.
		/// </summary>
		public virtual bool ValueEquals( ColumnInfo o )
		{
			if ( o == null ) return false;
			// An instance of a derived type never equals a base instance, even when all values are
			// identical.
			if ( GetType() != o.GetType() ) return false;

			// String != compares contents ordinally and case-sensitively, and null differs from an
			// empty string. A default-constructed column, whose strings are null, therefore never
			// equals one read from a row with DBNull cells, whose strings are empty.
			if ( TableCatalog != o.TableCatalog ) return false;
			if ( TableSchema != o.TableSchema ) return false;
			if ( TableName != o.TableName ) return false;
			if ( ColumnName != o.ColumnName ) return false;
			if ( guidColumn != o.guidColumn ) return false;
			if ( ColumnPropID != o.ColumnPropID ) return false;
			if ( OrdinalPosition != o.OrdinalPosition ) return false;
			if ( ColumnHasDefault != o.ColumnHasDefault ) return false;
			if ( ColumnDefault != o.ColumnDefault ) return false;
			if ( ColumnFlags != o.ColumnFlags ) return false;
			if ( IsNullable != o.IsNullable ) return false;
			if ( DataType != o.DataType ) return false;
			if ( guidType != o.guidType ) return false;
			if ( MaxLength != o.MaxLength ) return false;
			if ( OctetLength != o.OctetLength ) return false;
			if ( NumericPrecision != o.NumericPrecision ) return false;
			if ( NumericScale != o.NumericScale ) return false;
			if ( DateTimePrecision != o.DateTimePrecision ) return false;
			if ( CharSetCatalog != o.CharSetCatalog ) return false;
			if ( CharSetSchema != o.CharSetSchema ) return false;
			if ( CharSetName != o.CharSetName ) return false;
			if ( CollationCatalog != o.CollationCatalog ) return false;
			if ( CollationSchema != o.CollationSchema ) return false;
			if ( CollationName != o.CollationName ) return false;
			if ( DomainCatalog != o.DomainCatalog ) return false;
			if ( DomainSchema != o.DomainSchema ) return false;
			if ( DomainName != o.DomainName ) return false;
			if ( Description != o.Description ) return false;

			return true;
		}
		#endregion comparison functions

		#region ISerializable Members
		/// <summary>
		/// Writes a version number and then every property under its own name. The backup and edit
		/// flag are not written, so a pending edit is not carried across serialization. Key names
		/// and value types must stay in step with the reads in the deserialization constructor.
		/// </summary>
		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				info.AddValue( "ColumnInfoVersion", 1 );
				info.AddValue( "TableCatalog", TableCatalog );
				info.AddValue( "TableSchema", TableSchema );
				info.AddValue( "TableName", TableName );
				info.AddValue( "ColumnName", ColumnName );
				info.AddValue( "guidColumn", guidColumn );
				info.AddValue( "ColumnPropID", ColumnPropID );
				info.AddValue( "OrdinalPosition", OrdinalPosition );
				info.AddValue( "ColumnHasDefault", ColumnHasDefault );
				info.AddValue( "ColumnDefault", ColumnDefault );
				info.AddValue( "ColumnFlags", ColumnFlags );
				info.AddValue( "IsNullable", IsNullable );
				info.AddValue( "DataType", DataType );
				info.AddValue( "guidType", guidType );
				info.AddValue( "MaxLength", MaxLength );
				info.AddValue( "OctetLength", OctetLength );
				info.AddValue( "NumericPrecision", NumericPrecision );
				info.AddValue( "NumericScale", NumericScale );
				info.AddValue( "DateTimePrecision", DateTimePrecision );
				info.AddValue( "CharSetCatalog", CharSetCatalog );
				info.AddValue( "CharSetSchema", CharSetSchema );
				info.AddValue( "CharSetName", CharSetName );
				info.AddValue( "CollationCatalog", CollationCatalog );
				info.AddValue( "CollationSchema", CollationSchema );
				info.AddValue( "CollationName", CollationName );
				info.AddValue( "DomainCatalog", DomainCatalog );
				info.AddValue( "DomainSchema", DomainSchema );
				info.AddValue( "DomainName", DomainName );
				info.AddValue( "Description", Description );
			}
			catch( System.Runtime.Serialization.SerializationException ex )
			{
				// A SerializationException is shown and not rethrown, so the method returns
				// normally with only the values added before the failure.
				MessageBox.Show( ex.ToString() );
			}
		}

		/// <summary>
		/// Deserialization constructor that the formatter calls. Any exception is shown in a
		/// message box and rethrown, so the load fails rather than keep a partly filled column.
		/// </summary>
		public ColumnInfo( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			try
			{
				// Read first, so a stream that lacks this key fails before any property is
				// assigned.
				int nVersion = info.GetInt32( "ColumnInfoVersion" );
				TableCatalog = info.GetString( "TableCatalog" );
				TableSchema = info.GetString( "TableSchema" );
				TableName = info.GetString( "TableName" );
				ColumnName = info.GetString( "ColumnName" );
				guidColumn = ( System.Guid ) info.GetValue( "guidColumn", typeof( System.Guid ) );
				ColumnPropID = info.GetUInt64( "ColumnPropID" );
				OrdinalPosition = info.GetUInt64( "OrdinalPosition" );
				ColumnHasDefault = info.GetBoolean( "ColumnHasDefault" );
				ColumnDefault = info.GetString( "ColumnDefault" );
				ColumnFlags = info.GetUInt64( "ColumnFlags" );
				IsNullable = info.GetBoolean( "IsNullable" );
				// Each value is read with the getter for the type that GetObjectData wrote. For
				// example, the ushort DataType uses GetUInt16 and the short NumericScale uses
				// GetInt16.
				DataType = info.GetUInt16( "DataType" );
				guidType = ( System.Guid ) info.GetValue( "guidType", typeof( System.Guid ) );
				MaxLength = info.GetUInt64( "MaxLength" );
				OctetLength = info.GetUInt64( "OctetLength" );
				NumericPrecision = info.GetUInt16( "NumericPrecision" );
				NumericScale = info.GetInt16( "NumericScale" );
				DateTimePrecision = info.GetUInt64( "DateTimePrecision" );
				CharSetCatalog = info.GetString( "CharSetCatalog" );
				CharSetSchema = info.GetString( "CharSetSchema" );
				CharSetName = info.GetString( "CharSetName" );
				CollationCatalog = info.GetString( "CollationCatalog" );
				CollationSchema = info.GetString( "CollationSchema" );
				CollationName = info.GetString( "CollationName" );
				DomainCatalog = info.GetString( "DomainCatalog" );
				DomainSchema = info.GetString( "DomainSchema" );
				DomainName = info.GetString( "DomainName" );
				Description = info.GetString( "Description" );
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
		/// True between the first BeginEdit and the next CancelEdit or EndEdit. It makes repeated
		/// BeginEdit calls keep the first snapshot.
		/// </summary>
		bool bInTransaction = false;
		/// <summary>
		/// Snapshot of all values taken at the first BeginEdit; it is null outside an edit.
		/// </summary>
		ColumnInfo backup = null;

		void System.ComponentModel.IEditableObject.BeginEdit()
		{
			// Only the first BeginEdit of an edit takes a snapshot. A second call, which data
			// binding may make, therefore does not overwrite the pre-edit values with already
			// edited ones.
			if( !bInTransaction )
			{
				backup = new ColumnInfo( this );
				bInTransaction = true;
			}
			// The event is raised on every call, even a repeated BeginEdit that took no snapshot.
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.BeginEdit ) );
		}

		/// <summary>
		/// Rolls back by copying the snapshot over the current values. If no edit is open, only the
		/// event is raised.
		/// </summary>
		void System.ComponentModel.IEditableObject.CancelEdit()
		{
			if( bInTransaction )
			{
				Copy( backup );
				backup = null;
				bInTransaction = false;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.CancelEdit ) );
		}

		/// <summary>
		/// Commits by discarding the snapshot, leaving the current values as they are.
		/// </summary>
		void System.ComponentModel.IEditableObject.EndEdit()
		{
			if( bInTransaction )
			{
				backup = null;
				bInTransaction = false;
			}
			if( EditCalled != null )
				EditCalled( this, new BindableEditableObject.EditCalledEventArgs( BindableEditableObject.EditCalledType.EndEdit ) );
		}

		/// <summary>
		/// Raised by BeginEdit, CancelEdit and EndEdit after any snapshot work is done, with the
		/// kind of call in the arguments.
		/// </summary>
		public event BindableEditableObject.EditCalledEventHandler EditCalled;
		#endregion IEditableObject Members
	}
}
