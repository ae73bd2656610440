/*
 * Holds an in-memory model of a database schema: tables, each with its columns, primary keys and
 * foreign keys grouped by child table. CMetadata owns a dictionary of TableItem objects keyed by
 * table name. Interrogate fills it from an OLE DB connection's schema rowsets, the Add and Remove
 * methods edit it, and GuessRelationships infers extra foreign keys from matching column names.
 * TableInfo carries the descriptive fields of one table and supports edit and cancel; TableItem
 * adds the three key collections. CMetadata and TableItem write a version number and accept an
 * older stream layout, finished only when Fixup runs after deserialization.
 */
namespace LanneZo.Metadata
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.Text;
	using System.Data;
	using System.Data.OleDb;
	using LanneZo.Metadata;

	/// <summary>
	/// Every constructor of this class throws LicenseException unless CLicense.bRun is true,
	/// including the scratch instance GuessRelationships creates internally.
	/// </summary>
	[Serializable]
	public class CMetadata : ISerializable, IDeserializationCallback
	{

		/// <summary>
		/// Keyed by table name; each TableItem keeps its foreign keys keyed by the child table's
		/// name, so a relationship is stored once, on its parent table.
		/// </summary>
		private TableItemDictionary _Tables = new TableItemDictionary();
		#region Constructor/Create/Destroy methods

		public CMetadata()
		{
			if(!CLicense.bRun )
				throw new LicenseException(typeof(CMetadata));
		}

		/// <summary>
		/// Builds new collections and rebuilds each TableItem through its copy constructor, so
		/// adding or removing tables or keys on the copy does not touch the source model.
		/// </summary>
		public CMetadata(CMetadata o)
		{
			if(!CLicense.bRun )
				throw new LicenseException(typeof(CMetadata));
			foreach(DictionaryEntry DictionaryEntry in o._Tables)
				_Tables.Add((string)DictionaryEntry.Key, new TableItem((TableItem)DictionaryEntry.Value));
		}
	
		/// <summary>
		/// Compares table by table: counts must match, then each table is looked up by name in the
		/// other model, and a null result there counts as a mismatch. Order inside a table matters,
		/// since TableItem.ValueEquals compares columns and keys by position.
		/// </summary>
		public virtual bool ValueEquals(CMetadata o)
		{

			if(o == null)

				return false;

			if(this.GetType() != o.GetType())

				return false;

			if(_Tables.Count != o._Tables.Count)
				return false;

			foreach(DictionaryEntry DictionaryEntry in _Tables)
			{
				TableItem TableItem1 = (TableItem)DictionaryEntry.Value;
				TableItem TableItem2 = o._Tables[(string)DictionaryEntry.Key];
				if(TableItem1 == null && TableItem2 == null)
					continue;
				else if(TableItem1 == null || TableItem2 == null)
					return false;
		
				else if(!TableItem1.ValueEquals(TableItem2))
					return false;

			}

			return true;
		}

		#endregion

		#region Serialization
		/// <summary>
		/// Filled only when reading a stream older than version 2; holds the old table hashtable
		/// until Fixup moves its entries into _Tables.
		/// </summary>
		private Hashtable m_DeserializationHashtable = null; // backward compatibility for old file format
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// Version 2 marks the TableItemDictionary layout; the deserializing constructor
				// reads the old "htTables" entry for anything lower.
				info.AddValue("MetadataVersion", 2);
				info.AddValue("Tables", _Tables);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// Any read error is shown to the user and rethrown, so the load fails.
		/// </summary>
		public CMetadata(SerializationInfo info, StreamingContext context)
		{
			if(!CLicense.bRun )
				throw new LicenseException(typeof(CMetadata));
			try
			{
				int MetadataVersion = info.GetInt32("MetadataVersion");
				// backward compatibility for old file format
				if(MetadataVersion < 2)

					m_DeserializationHashtable = info.GetValue("htTables", typeof(Hashtable)) as Hashtable;

				else

					_Tables = info.GetValue("Tables", typeof(TableItemDictionary)) as TableItemDictionary;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Does nothing; the old-format conversion happens in Fixup, which the caller must invoke
		/// after the whole graph is deserialized, because a deserialized Hashtable has no entries
		/// until its own deserialization callback has run.
		/// </summary>
		public void OnDeserialization(object sender)
		{
		}
		/// <summary>
		/// Old entries are re-keyed by each table's Name rather than their stored key, and the
		/// hashtable is cleared afterwards so a second call adds nothing again.
		/// </summary>
		public void Fixup()
		{
			if(m_DeserializationHashtable != null)
			{
				foreach(DictionaryEntry DictionaryEntry in m_DeserializationHashtable)
				{
					TableItem ti = (TableItem)DictionaryEntry.Value;
					_Tables.Add(ti.Name, ti);
				}
			}
			m_DeserializationHashtable = null;
			_Tables.Fixup();
		}

		#endregion

		#region Methods

		// Interrogate an OLE DB database at a given connection string.
		public bool Interrogate(string Connection)
		{

			// The model is replaced before connecting, so a failed call leaves an empty model, or
			// a partly filled one if a schema query fails midway.
			_Tables = new TableItemDictionary();
			OleDbConnection conn = new OleDbConnection(Connection);
			try
			{
				// A failure to open returns false with no message; failures during the schema
				// reads below show a dialog instead.
				conn.Open();
			}
			catch
			{
				return false;
			}

			// The using block disposes the connection on every exit from the schema reads,
			// including the error return.
			using(conn)
			{
				try
				{
					DataTable dt = null;
					// The fourth restriction is the table type, so only rows typed TABLE become
					// tables; the later passes skip rows for anything not registered here.
					dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
					foreach(DataRow drSource in dt.Rows)
					{
						AddTable(new TableInfo(drSource));
					}
					dt.Dispose();

					// Columns come back for the whole database and are filtered to registered
					// tables; AddColumn also drops names already present, compared without case.
					dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, null, null });
					foreach(DataRow drSource in dt.Rows)
						if(GetTable((string)drSource["TABLE_NAME"]) != null)
						{
							AddColumn(new ColumnInfo(drSource));
						}
					dt.Dispose();

					dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, null });
					foreach(DataRow drSource in dt.Rows)
						if(GetTable((string)drSource["TABLE_NAME"]) != null)
					{
						AddPrimaryKey(new PrimaryKeyInfo(drSource));
					}
					dt.Dispose();

					// A foreign key is kept only when both its parent and child tables are
					// registered, so no relationship refers to an unknown table.
					dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new object[] { null, null, null, null, null, null });
					foreach(DataRow drSource in dt.Rows)
						if(GetTable((string)drSource["PK_TABLE_NAME"]) != null  &&
							GetTable((string)drSource["FK_TABLE_NAME"]) != null)
					{
						AddForeignKey(new ForeignKeyInfo(drSource));
					}
					dt.Dispose();
				}

				catch(Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// All done
			return true;
		}

		/// <summary>
		/// Guesses go into a scratch model first, so while guessing, the "already related" test in
		/// this model sees only real relationships. They are merged afterwards with AddForeignKey,
		/// which skips duplicates; the result is whatever the scratch model's ForeignKeyCount
		/// reports for the guesses.
		/// </summary>
		public int GuessRelationships()
		{
			CMetadata newMetaData = new CMetadata();

			// Copy the tables into the new CMetadata
			foreach(TableItem existingTable in _Tables.Values)
			{
				// The cast selects the TableInfo constructor, which copies only descriptive
				// fields, so scratch tables start with no columns or keys and end up holding only
				// guessed foreign keys.
				TableItem newTable = new TableItem((TableInfo)existingTable);
				newMetaData.AddTable(newTable);
			}

			// Find any relationship
			foreach(TableItem primaryTable in newMetaData.Tables.Values)
				GuessRelationships(newMetaData, primaryTable);

			// Add the new relationships to this meta data
			foreach(TableItem newTable in newMetaData._Tables.Values)
				foreach(ForeignKeyInfoCollection newFKs in newTable.ForeignKeys.Values)
					foreach(ForeignKeyInfo newFK in newFKs)
						AddForeignKey(newFK);

			// Return the number of new relationships
			return newMetaData.ForeignKeyCount;
		}


		// Tries to figure out all the relationships while being careful
		// not to get into circular relationships
		private void GuessRelationships(CMetadata newMetadata, TableItem primaryTable)
		{
			// given a primary table, we want to find our which tables use as 
			// foreign keys the same columns the primary table uses as primary keys

			foreach(TableItem foreignTable in newMetadata.Tables.Values)
				if(foreignTable != primaryTable)
					GuessRelationships(newMetadata, primaryTable, foreignTable);

		}


		/// <summary>
		/// Links a pair when this model has no relationship from parent to child yet and the child
		/// has a column, matched without case, for every primary key column of the parent. Example:
		/// Customer keyed on CustId and Order with columns OrderId and CustId gives Customer to
		/// Order on CustId; the reverse fails because Customer has no OrderId column.
		/// </summary>
		private void GuessRelationships(CMetadata newMetadata, TableItem primaryTable, TableItem foreignTable)
		{
			// see if there's already a forewign key for the mix
			if(GetForeignKeys(primaryTable.Name, foreignTable.Name) != null)
				return;

			// A parent with no primary key passes the column check vacuously, and AddRelationship
			// then creates no entry for it.
			PrimaryKeyInfoCollection primaryKeys1 = GetPrimaryKeys(primaryTable.Name);
			// These keys are used only for the equal-keys test below: when both tables share key
			// columns, either could be the parent, and the check on the scratch model keeps only
			// the direction tried first, which follows the order of Tables.Values. Example: Person
			// and Employee both keyed on Id get one relationship, not two.
			PrimaryKeyInfoCollection primaryKeys2 = GetPrimaryKeys(foreignTable.Name);

			// Verify that the foreign table has all the columns it needs to have in order to have a 
			// foreign key to the primary table
			foreach(PrimaryKeyInfo primaryKey in primaryKeys1)
				if(GetColumn(foreignTable.Name, primaryKey.ColumnName) == null)
					return;

			// If the primary keys are the same, then we need to NOT add a relationship if there's 
			// a foreign key from the foreign table to the primary table
			if(PrimaryKeysAreEqual(primaryKeys1, primaryKeys2))
				if(newMetadata.GetForeignKeys(foreignTable.Name, primaryTable.Name) != null)
					return;

			// All checks passed, we need to add this as a relationship
			AddRelationship(newMetadata, primaryTable, foreignTable);
		}


		// Create a relationship
		private void AddRelationship(CMetadata newMetadata, TableItem primaryTable, TableItem foreignTable)
		{
			// Assume the columns have the same name
			PrimaryKeyInfoCollection primaryKeys = GetPrimaryKeys(primaryTable.Name);
			// One ForeignKeyInfo per primary key column, all for the same table pair, so a
			// two-column key yields a two-entry relationship ordered by the key's Ordinal.
			foreach(PrimaryKeyInfo primaryKey in primaryKeys)
			{
				ForeignKeyInfo newRelationship = new ForeignKeyInfo();
				newRelationship.PKTableName = primaryTable.Name;
				newRelationship.FKTableName = foreignTable.Name;
				newRelationship.Ordinal = primaryKey.Ordinal;
				newRelationship.PKColumnName = primaryKey.ColumnName;

				// Get the column in the foreign table
				ColumnInfo foreignKey = GetColumn(foreignTable.Name, primaryKey.ColumnName);
				if(foreignKey == null)
				{
					// Should not get here because of testing before this 
					Debug.Assert(false);
					continue;
				}
				// The child column keeps the spelling found in the child table, which can differ
				// in case from the parent's key column name.
				newRelationship.FKColumnName = foreignKey.ColumnName;

				// Add this relationship
				newMetadata.AddForeignKey(newRelationship);
			}
		}

		/// <summary>
		/// Multiset comparison of column names, ignoring case, for the keys of two tables. Each entry
		/// of the second list can be matched at most once. Example: {A.Id, A.Code} equals
		/// {B.code, B.id}, but {A.Id, A.Id} does not equal {B.Id, B.Code}.
		/// </summary>
		private static bool PrimaryKeysAreEqual(PrimaryKeyInfoCollection primaryKeys1, PrimaryKeyInfoCollection primaryKeys2)
		{

			if(primaryKeys1.Count != primaryKeys2.Count)
				return false;

			// Check to see if the arrays have same contents
			bool[] flags = new bool[primaryKeys2.Count];
			for(int i=0; i<primaryKeys2.Count; ++i)
				flags[i] = false;

			foreach(PrimaryKeyInfo primaryKey1 in primaryKeys1)
			{
				bool bFound = false;
				for(int j=0; j<primaryKeys2.Count; ++j)
				{
					if(flags[j])
						continue;

					if(string.Compare(primaryKey1.ColumnName, primaryKeys2[j].ColumnName, true) != 0)
						continue;

					flags[j] = true;
					bFound = true;
					break;
				}
				if(!bFound)
					return false;
			}

			// Check to see if all keys on the one list were found
			foreach(bool bFound in flags)
			{
				if(!bFound)
				{
					Debug.Assert(false);
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// Callers must handle null: an unknown table or column returns null after a debug
		/// assertion instead of throwing.
		/// </summary>
		public System.Type GetTypeOfColumn(string TableName, string ColumnName)
		{
			ColumnInfo ColumnInfo = GetColumn(TableName, ColumnName);
			if(ColumnInfo == null)
			{
				Debug.Assert(false);
				return null;
			}
			else
				return ColumnInfo.DataTypeType;
		}

		#endregion 

		#region Properties

		public TableItemDictionary Tables
		{
			get
			{
				return _Tables;
			}
		}
		/// <summary>
		/// _Tables can be null after reading a version-2 stream whose Tables entry is not a
		/// TableItemDictionary, because the constructor reads it with as; both counts then report
		/// zero.
		/// </summary>
		public int PrimaryKeyCount
		{
			get
			{
				if(_Tables == null)
					return 0;
				else
					return _Tables.PrimaryKeyCount;
			}
		}
		public int ForeignKeyCount
		{
			get
			{
				if(_Tables == null)
					return 0;
				else
					return _Tables.ForeignKeyCount;
			}
		}
		#endregion 

		#region Get methods


		/// <summary>
		/// Returns the table's live collection, so adding to it directly bypasses the duplicate
		/// check in AddColumn.
		/// </summary>
		public ColumnInfoCollection GetColumns(string TableName)
		{
			TableItem TableItem = GetTable(TableName);
			if(TableItem == null)
				return null;
			else
				return TableItem.Columns;
		}

		public PrimaryKeyInfoCollection GetPrimaryKeys(string TableName)
		{
			TableItem TableItem = GetTable(TableName);
			if(TableItem == null)
				return null;
			else
				return TableItem.PrimaryKeys;
		}

		public ForeignKeyInfoCollectionDictionary GetForeignKeys(string PrimaryTableName)
		{
			TableItem TableItem = GetTable(PrimaryTableName);
			if(TableItem == null)
				return null;
			else
				return TableItem.ForeignKeys;
		}

		/// <summary>
		/// Null or empty names return null without reaching the dictionary; every lookup in this
		/// class treats a null result as an unknown table.
		/// </summary>
		public TableItem GetTable(string TableName)
		{
			if(TableName == null || TableName == "")
				return null;
			else
				return _Tables[TableName];

		}
		/// <summary>
		/// Linear, case-insensitive search where the first match wins; null when either the table
		/// or the column is missing.
		/// </summary>
		public ColumnInfo GetColumn(string TableName, string ColumnName)
		{
			ColumnInfoCollection ColumnInfos = GetColumns(TableName);
			if(ColumnInfos == null)
				return null;
			foreach(ColumnInfo col in ColumnInfos)
				if(string.Compare(col.ColumnName, ColumnName, true) == 0)
					return col;
			return null;
		}
		
		public PrimaryKeyInfo GetPrimaryKey(string TableName, string ColumnName)
		{
			PrimaryKeyInfoCollection PrimaryKeyInfos = GetPrimaryKeys(TableName);
			if(PrimaryKeyInfos == null)
				return null;
			foreach(PrimaryKeyInfo PrimaryKeyInfo in PrimaryKeyInfos)
				if(string.Compare(PrimaryKeyInfo.ColumnName, ColumnName, true) == 0)
					return PrimaryKeyInfo;
			return null;
		}
		
		/// <summary>
		/// Null means no relationship is recorded for this ordered parent and child pair, which
		/// GuessRelationships and GetCreateForeignKeys both test for.
		/// </summary>
		public ForeignKeyInfoCollection GetForeignKeys(string PrimaryTableName, string ForeignTableName)
		{
			ForeignKeyInfoCollectionDictionary ForeignKeys = GetForeignKeys(PrimaryTableName);
			if(ForeignKeys == null)
				return null;
			else
				return ForeignKeys[ForeignTableName];
		}
		
		/// <summary>
		/// An empty or null column name acts as a wildcard, and with both empty nothing is
		/// searched. Example: ("Customer", "Order", "CustId", null) returns the first entry of that
		/// pair whose PKColumnName equals CustId ignoring case, whatever its child column.
		/// </summary>
		public ForeignKeyInfo GetForeignKey(string PrimaryTableName, string ForeignTableName, string PrimaryColumnName, string ForeignColumnName)
		{
			bool pkNull = PrimaryColumnName == null || PrimaryColumnName.Length==0;
			bool fkNull = ForeignColumnName == null || ForeignColumnName.Length==0;
			if(pkNull && fkNull)
				return null;

			ForeignKeyInfoCollection ForeignKeys = GetForeignKeys(PrimaryTableName, ForeignTableName);
			if(ForeignKeys == null)
				return null;

			foreach(ForeignKeyInfo ForeignKeyInfo in ForeignKeys)
			{
				if(!pkNull && string.Compare(ForeignKeyInfo.PKColumnName, PrimaryColumnName, true) != 0)
					continue;					
				if(!fkNull && string.Compare(ForeignKeyInfo.FKColumnName, ForeignColumnName, true) != 0)
					continue;
				else
					return ForeignKeyInfo;
			}
			return null;
		}
		#endregion


		#region Add methods

		/// <summary>
		/// A repeated table name is ignored, so the first TableInfo wins; the stored TableItem
		/// copies only its descriptive fields and starts with empty collections.
		/// </summary>
		public void AddTable(TableInfo TableInfo)
		{

			// Only add the table if it is not already in the hashtable
			if(GetTable(TableInfo.Name) == null)
			{
				TableItem ti = new TableItem(TableInfo);
				_Tables.Add(ti.Name, ti);
			}
		}
		/// <summary>
		/// Columns for unknown tables are dropped without notice, as are names already in the
		/// table, compared without case.
		/// </summary>
		public void AddColumn(ColumnInfo ColumnInfo)
		{
			// Only add the column if it is not already in the hashtable
			if(GetColumn(ColumnInfo.TableName, ColumnInfo.ColumnName) == null)
			{
				TableItem ti = GetTable(ColumnInfo.TableName);
				if(ti == null)
					return;
				ti.Columns.Add(ColumnInfo);
			}
		}

		public void AddPrimaryKey(PrimaryKeyInfo PrimaryKeyInfo)
		{
			// Only add the primary key if it is not already in the hashtable
			if(GetPrimaryKey(PrimaryKeyInfo.TableName, PrimaryKeyInfo.ColumnName) == null)
			{
				TableItem ti = GetTable(PrimaryKeyInfo.TableName);
				if(ti == null)
					return;
				ti.PrimaryKeys.Add(PrimaryKeyInfo);
			}
		}

		/// <summary>
		/// Creates and files an empty collection for a new pair, then re-reads it; returns null,
		/// after a debug assertion, only when the parent table is unknown.
		/// </summary>
		private ForeignKeyInfoCollection GetCreateForeignKeys(string PrimaryTableName, string ForeignTableName)
		{
			TableItem ti = GetTable(PrimaryTableName);
			if(ti == null)
			{
				Debug.Assert(false);
				return null;
			}
			ForeignKeyInfoCollection anfk = GetForeignKeys(PrimaryTableName, ForeignTableName);
			if(anfk == null)
			{
				ti.ForeignKeys.Add(ForeignTableName, new ForeignKeyInfoCollection());
				anfk = GetForeignKeys(PrimaryTableName, ForeignTableName);
			}
			return anfk;
		}
		
		/// <summary>
		/// The duplicate test matches both column names, so one pair can hold several entries, one
		/// per key column; an unknown parent leaves the key unadded.
		/// </summary>
		public void AddForeignKey(ForeignKeyInfo ForeignKeyInfo)
		{
			// Only add the relationship if it is not already in the hashtable
			if(GetForeignKey(ForeignKeyInfo.PKTableName, ForeignKeyInfo.FKTableName, ForeignKeyInfo.PKColumnName, ForeignKeyInfo.FKColumnName) == null)
			{
				ForeignKeyInfoCollection anfk = GetCreateForeignKeys(ForeignKeyInfo.PKTableName, ForeignKeyInfo.FKTableName);
				if(anfk == null)
					Debug.Assert(false);
				else
					anfk.Add(ForeignKeyInfo);
			}
		}
		#endregion


		#region Remove methods

		/// <summary>
		/// Relationships where this table is the parent live on its own TableItem and go with it;
		/// the loop then drops the groups in which it is the child.
		/// </summary>
		public void RemoveTable(string TableName)
		{
			_Tables.Remove(TableName);

			// Also remove foreign keys
			foreach(TableItem TableItem in _Tables.Values)
			{
				ForeignKeyInfoCollectionDictionary anfk = TableItem.ForeignKeys; 
				anfk.Remove(TableName);
			}
		}
		public void RemoveColumn(string TableName, string ColumnName)
		{
			TableItem TableItem = GetTable(TableName);
			if(TableItem == null)
				return;
			ColumnInfo ColumnInfo = GetColumn(TableName, ColumnName);
			if(ColumnInfo == null)
				return;
			TableItem.Columns.Remove(ColumnInfo);
		}

		public void RemovePrimaryKeys(string TableName)
		{
			TableItem TableItem = GetTable(TableName);
			if(TableItem == null)
				return;

			// Swaps in a new collection rather than clearing, so a collection obtained earlier
			// from GetPrimaryKeys keeps its old entries.
			TableItem.PrimaryKeys = new PrimaryKeyInfoCollection();
		}
		
		public void RemovePrimaryKey(string TableName, string ColumnName)
		{
			PrimaryKeyInfoCollection PrimaryKeyInfos = GetPrimaryKeys(TableName);
			if(PrimaryKeyInfos == null)
				return;
			PrimaryKeyInfo PrimaryKeyInfo = GetPrimaryKey(TableName, ColumnName);
			if(PrimaryKeyInfo == null)
				return;

			PrimaryKeyInfos.Remove(PrimaryKeyInfo);
		}
		
		public void RemoveForeignKeys(string TableName)
		{

			TableItem TableItem = GetTable(TableName);
			if(TableItem == null)
				return;

			// First drops the relationships this table is parent of, then removes it as a child
			// from every table, itself included.
			TableItem.ForeignKeys = new ForeignKeyInfoCollectionDictionary();

			// also remove the TableName as a relationship with other tables
			foreach(TableItem ti in _Tables.Values)
			{
				ForeignKeyInfoCollectionDictionary anfk = ti.ForeignKeys;
				anfk.Remove(TableName);
			}
		}

		public void RemoveForeignKeys(string PrimaryTableName, string ForeignTableName)
		{
			ForeignKeyInfoCollectionDictionary ForeignKeys = GetForeignKeys(PrimaryTableName);
			if(ForeignKeys == null)
				return;
			ForeignKeys.Remove(ForeignTableName);
		}
		
		public void RemoveForeignKey(string PrimaryTableName, string ForeignTableName, string PrimaryColumnName, string ForeignColumnName)
		{
			ForeignKeyInfoCollection ForeignKeyInfos = GetForeignKeys(PrimaryTableName, ForeignTableName);
			if(ForeignKeyInfos == null)
				return;
			ForeignKeyInfo ForeignKeyInfo = GetForeignKey(PrimaryTableName, ForeignTableName, PrimaryColumnName, ForeignColumnName);
			if(ForeignKeyInfo == null)
				return;

            ForeignKeyInfos.Remove(ForeignKeyInfo);
			// An emptied group is removed so GetForeignKeys for the pair returns null again, which
			// GuessRelationships reads as "no relationship yet".
			if(ForeignKeyInfos.Count == 0)
				RemoveForeignKeys(PrimaryTableName, ForeignTableName);
		}
		#endregion


	} // eof class CMetadata

	
	/// <summary>
	/// EditCalled is raised on each BeginEdit, CancelEdit and EndEdit call, whether or not an edit
	/// was actually in progress.
	/// </summary>
	[Serializable]
	public class TableInfo : ISerializable, IEditableObject, BindableEditableObject.IBindableEditableObject
	{
		private string _Catalog;
		public string Catalog
		{
			get
			{
				return _Catalog;
			}
			set
			{
				_Catalog = value;
			}
		}
		private string _Schema;
		public string Schema
		{
			get
			{
				return _Schema;
			}
			set
			{
				_Schema = value;
			}
		}
		private string _Name;
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}
		private string _Type;
		public string Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}
		private System.Guid _guidTable;
		public System.Guid guidTable
		{
			get
			{
				return _guidTable;
			}
			set
			{
				_guidTable = value;
			}
		}
		private string _Description;
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				_Description = value;
			}
		}

		#region Constructor/Create/Destroy methods
		public TableInfo()
		{
		}
		
		public TableInfo(TableInfo o)
		{
			this.Copy(o);
		}

		/// <summary>
		/// Copies all six descriptive fields; used both by the copy constructor and by CancelEdit
		/// to restore the snapshot.
		/// </summary>
		public void Copy(TableInfo o)
		{
			this.Catalog = o.Catalog;
			this.Schema = o.Schema;
			this.Name = o.Name;
			this.Type = o.Type;
			this.guidTable = o.guidTable;
			this.Description = o.Description;
		}


		/// <summary>
		/// Reads a Tables schema row by position: catalog, schema, name, type, GUID, description.
		/// DBNull becomes an empty string or Guid.Empty, so none of the string properties is null
		/// after this constructor.
		/// </summary>
		internal TableInfo(DataRow o)
		{
			this.Catalog   = (o[0] is System.DBNull)? string.Empty: (string)o[0];
			this.Schema    = (o[1] is System.DBNull)? string.Empty: (string)o[1];
			this.Name      = (o[2] is System.DBNull)? string.Empty: (string)o[2];
			this.Type      = (o[3] is System.DBNull)? string.Empty: (string)o[3];
			this.guidTable = (o[4] is System.DBNull)? System.Guid.Empty: (System.Guid)o[4];
			this.Description = (o[5] is System.DBNull)? string.Empty: (string)o[5];
		}

		public virtual bool ValueEquals(TableInfo o)
		{

			if(o == null)

				return false;

			// Stops at the first differing field; the runtime type check means a TableItem never
			// equals a plain TableInfo with the same fields.
			return this.GetType() != o.GetType() ? 
				false : 
				Catalog != o.Catalog ? false :
				Schema != o.Schema ? false :
				Name != o.Name ? false :
				Type != o.Type ? false :
				guidTable != o.guidTable ? false :
				Description != o.Description ? false : true;

		}

		#endregion

		#region Serialization

		/// <summary>
		/// The names written here must match those read by the deserializing constructor below;
		/// TableItem adds its own entries to the same info.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("TableInfoVersion", 1);
				info.AddValue("Catalog", this.Catalog);
				info.AddValue("Schema", this.Schema);
				info.AddValue("Name", this.Name);
				info.AddValue("Type", this.Type);
				info.AddValue("guidTable", this.guidTable);
				info.AddValue("Description", this.Description);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		public TableInfo(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int TableInfoVersion = info.GetInt32("TableInfoVersion");

				this.Catalog = info.GetString("Catalog");
				this.Schema = info.GetString("Schema");
				this.Name = info.GetString("Name");
				this.Type = info.GetString("Type");
				this.guidTable = (System.Guid)info.GetValue("guidTable", typeof(System.Guid));
				this.Description = info.GetString("Description");
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}
		#endregion

        #region IEditableObject implementation

        /// <summary>
        /// True from the first BeginEdit until the next EndEdit or CancelEdit, so nested BeginEdit
        /// calls keep the first snapshot.
        /// </summary>
        bool bInTransaction = false;
        TableInfo backup = null;

		void IEditableObject.BeginEdit()
		{
			if (!bInTransaction)
			{
				// The snapshot is a plain TableInfo, so cancelling restores only the six
				// descriptive fields; a TableItem's columns and keys are not rolled back.
				backup = new TableInfo(this);
				bInTransaction = true;
			}
			if(EditCalled != null)
				EditCalled(this, new BindableEditableObject.EditCalledEventArgs(BindableEditableObject.EditCalledType.BeginEdit));
		}

		
		void IEditableObject.CancelEdit()
		{
			if(bInTransaction)
			{
				// Copy writes through the property setters, putting back the values held at the
				// first BeginEdit.
				Copy(backup);
				backup = null;
				bInTransaction = false;
			}
			if(EditCalled != null)
				EditCalled(this, new BindableEditableObject.EditCalledEventArgs(BindableEditableObject.EditCalledType.CancelEdit));
		}

		
		void IEditableObject.EndEdit()
		{
			if (bInTransaction)
			{
				backup = null;
				bInTransaction = false;
			}
			if(EditCalled != null)
				EditCalled(this, new BindableEditableObject.EditCalledEventArgs(BindableEditableObject.EditCalledType.EndEdit));
		}

       #endregion
		

		#region Add IBindableEditableObject to TableInfo

		/// <summary>
		/// Raised at the end of each IEditableObject call, with arguments naming which of the three
		/// methods ran.
		/// </summary>
		public event BindableEditableObject.EditCalledEventHandler EditCalled;

        #endregion

	} // eof class TableInfo

	// You can't inherit from IISerializeable if you're using the default serialization behavior, 
	// so we'll define our own serialization functions and clone those
	[Serializable]
	public class TableItem : TableInfo, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Public fields that RemovePrimaryKeys, RemoveForeignKeys and deserialization replace
		/// wholesale, so a reference taken earlier can go stale.
		/// </summary>
		public ColumnInfoCollection Columns = new ColumnInfoCollection();
		public PrimaryKeyInfoCollection PrimaryKeys = new PrimaryKeyInfoCollection();
		/// <summary>
		/// Keyed by child table name; each value lists the column pairs of one relationship from
		/// this table to that child.
		/// </summary>
		public ForeignKeyInfoCollectionDictionary ForeignKeys = new ForeignKeyInfoCollectionDictionary();
  
		#region Constructor/Create/Destroy methods
		/// <summary>
		/// Copies only the TableInfo fields; the three collections start empty.
		/// </summary>
		public TableItem(TableInfo o) : base(o)
		{
		}

		/// <summary>
		/// Fills new collections with entries rebuilt through their own copy constructors, keeping
		/// the source's order and child table keys.
		/// </summary>
		public TableItem(TableItem o): base(o)
		{

			foreach(ColumnInfo pTmp in o.Columns)
				Columns.Add(new ColumnInfo(pTmp));

			foreach(PrimaryKeyInfo pTmp in o.PrimaryKeys)
				PrimaryKeys.Add(new PrimaryKeyInfo(pTmp));

			foreach(DictionaryEntry de in o.ForeignKeys)
			{
				ForeignKeyInfoCollection pInFKs = (ForeignKeyInfoCollection)de.Value;
				ForeignKeyInfoCollection pOutFKs = new ForeignKeyInfoCollection();
				foreach(ForeignKeyInfo pTmp in pInFKs)
					pOutFKs.Add(new ForeignKeyInfo(pTmp));
				ForeignKeys.Add((string)de.Key, pOutFKs);
			}

		}

		/// <summary>
		/// The base check guarantees the same runtime type, so the cast cannot fail. Columns and
		/// primary keys compare by position, foreign key groups by child table name and then by
		/// position.
		/// </summary>
		public override bool ValueEquals(TableInfo o)
		{

			if(o == null)
				return false;

			if(!base.ValueEquals(o))
				return false;

			TableItem to = (TableItem)o;

			if(Columns.Count != to.Columns.Count)
				return false;
			for(int i=0; i<Columns.Count; ++i)
				if(!Columns[i].ValueEquals(to.Columns[i]))
					return false;

			if(PrimaryKeys.Count != to.PrimaryKeys.Count)
				return false;
			for(int i=0; i<PrimaryKeys.Count; ++i)
				if(!PrimaryKeys[i].ValueEquals(to.PrimaryKeys[i]))
					return false;
			
			if(ForeignKeys.Count != to.ForeignKeys.Count)
				return false;

			foreach(DictionaryEntry DictionaryEntry in ForeignKeys)
			{
				ForeignKeyInfoCollection fk1 = (ForeignKeyInfoCollection)DictionaryEntry.Value;
				ForeignKeyInfoCollection fk2 = to.ForeignKeys[(string)DictionaryEntry.Key];
				if(fk1 == null && fk2 == null)
					continue;
				else if(fk1 == null || fk2 == null)
					return false;

				if(fk1.Count != fk2.Count)
					return false;
				for(int i=0; i<fk1.Count; ++i)
					if(!fk1[i].ValueEquals(fk2[i]))
						return false;
			}

			return true;
		}
		
		#endregion

		#region Serialization
		/// <summary>
		/// Filled only from a stream older than version 2; OnDeserialization empties the first two
		/// and Fixup the third.
		/// </summary>
		private ArrayList m_ColumnsDeserializationArrayList = null; // backward compatibility for old file format
		private ArrayList m_PrimaryKeysDeserializationArrayList = null; // backward compatibility for old file format
		private Hashtable m_ForeignKeysDeserializationHashtable = null; // backward compatibility for old file format
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base fields go into the same SerializationInfo first, so entry names used by the two
			// classes must stay distinct.
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("TableItemVersion", 2);
				info.AddValue("Columns", Columns);
				info.AddValue("PrimaryKeys", PrimaryKeys);
				info.AddValue("ForeignKeys", ForeignKeys);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		public TableItem(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			try
			{
				int TableInfoVersion = info.GetInt32("TableItemVersion");
				// backward compatibility for old file format
				if(TableInfoVersion < 2)
				{
					m_ColumnsDeserializationArrayList = info.GetValue("Columns", typeof(System.Collections.ArrayList)) as System.Collections.ArrayList;
					m_PrimaryKeysDeserializationArrayList = info.GetValue("PrimaryKeys", typeof(System.Collections.ArrayList)) as System.Collections.ArrayList;
					m_ForeignKeysDeserializationHashtable = info.GetValue("ForeignKeys", typeof(System.Collections.Hashtable)) as System.Collections.Hashtable;
				}
				else
				{
					Columns = info.GetValue("Columns", typeof(ColumnInfoCollection)) as ColumnInfoCollection;
					PrimaryKeys = info.GetValue("PrimaryKeys", typeof(PrimaryKeyInfoCollection)) as PrimaryKeyInfoCollection;
					ForeignKeys = info.GetValue("ForeignKeys", typeof(ForeignKeyInfoCollectionDictionary)) as ForeignKeyInfoCollectionDictionary;
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Copies old-format columns and primary keys into the typed collections once
		/// deserialization has finished, then clears the lists so the step cannot repeat.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			// backward compatibility for old file format

			if(m_ColumnsDeserializationArrayList != null)
			{
				foreach(ColumnInfo ci in m_ColumnsDeserializationArrayList)
					Columns.Add(ci);
			}
			m_ColumnsDeserializationArrayList = null;

			if(m_PrimaryKeysDeserializationArrayList != null)
			{
				foreach(PrimaryKeyInfo pki in m_PrimaryKeysDeserializationArrayList)
					PrimaryKeys.Add(pki);
			}
			m_PrimaryKeysDeserializationArrayList = null;
		}
		/// <summary>
		/// Old foreign key groups are re-keyed by the FKTableName of each group's first entry, so
		/// every group must be non-empty and its entries must share one child table. Runs only
		/// usefully after deserialization completes, when the old Hashtable holds its entries;
		/// clearing the field afterwards makes a repeated call add nothing.
		/// </summary>
		public void Fixup()
		{
			// backward compatibility for old file format
			if(m_ForeignKeysDeserializationHashtable != null)
			{
				foreach(DictionaryEntry de in m_ForeignKeysDeserializationHashtable)
				{
					ArrayList FKs = (ArrayList)de.Value;
					ForeignKeyInfoCollection FKs2 = new ForeignKeyInfoCollection();
					foreach(ForeignKeyInfo FK2 in FKs)
						FKs2.Add(FK2);
					Debug.Assert(FKs2.Count > 0);
					ForeignKeyInfo ForeignKeyInfo = (ForeignKeyInfo)FKs[0];
					string FKTableName = ForeignKeyInfo.FKTableName;
					ForeignKeys.Add(FKTableName, FKs2);
				}
			}

			m_ForeignKeysDeserializationHashtable = null;
			ForeignKeys.Fixup();
		}
		#endregion
	} // eof class TableItem


} // eof namespace LanneZo.Metadata
