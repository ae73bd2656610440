/*
 * A Hashtable-based dictionary from string table keys to TableItem values, where non-string keys
 * and null or wrongly typed values are rejected. Serialization writes a version number and the
 * inner Hashtable. Deserialization stores that table, and OnDeserialization does nothing. Entries
 * return only when Fixup copies them and then calls Fixup on every TableItem. Two properties total
 * the primary and foreign key entries across all tables.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Summary description for TableItemDictionary.
	/// </summary>
	[Serializable]
	public class TableItemDictionary : 
		DictionaryBase, 
		ISerializable,
		IDeserializationCallback
	{
		/// <summary>
		/// The table read during deserialization is kept here until Fixup; null otherwise.
		/// </summary>
		private Hashtable m_DeserializationHashtable = null;
		public TableItemDictionary()
		{
		}

		public TableItem this[string key]
		{
			get
			{
				return (TableItem) Dictionary[key];
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		public ICollection Keys
		{
			get
			{
				return (Dictionary.Keys);
			}
		}

		public ICollection Values
		{
			get
			{
				return Dictionary.Values;
			}
		}

		public void Add(string key, TableItem value)
		{
			Dictionary.Add(key, value);
		}

		public bool Contains(string key)
		{
			return Dictionary.Contains(key);
		}

		public void Remove(string key)
		{
			Dictionary.Remove(key);
		}

		protected override void OnInsert(
			Object key,
			Object value)
		{
			OnValidate(key, value);
		}
		protected override void OnRemove(
			Object key,
			Object value)
		{
			OnValidate(key, value);
		}
		protected override void OnSet(
			Object key,
			Object oldValue,
			Object value)
		{
			OnValidate(key, value);
		}
		protected override void OnValidate(
			Object key,
			Object value)
		{
			if (!(key is System.String))
				throw new ArgumentException("Key must be a string.", "key");
			// A null value fails this test, so null entries are rejected.
			if (!(value is LanneZo.Metadata.TableItem))
				throw new ArgumentException("Value must be a TableItem.", "value");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("TableItemDictionaryVersion", 1);
				info.AddValue("InnerHashtable", InnerHashtable);
			}
			catch (System.Runtime.Serialization.SerializationException sExc)
			{
				MessageBox.Show(sExc.ToString());
			}
			return;
		}
 
		/// <summary>
		/// Implements ISerializable
		/// </summary>
		public TableItemDictionary(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int Version = info.GetInt32("TableItemDictionaryVersion");
				
				m_DeserializationHashtable = 
					(Hashtable) info.GetValue("InnerHashtable", typeof(Hashtable));
			}
			catch (Exception Exc)
			{
				MessageBox.Show(Exc.ToString());
				throw;
  			}
			return;
		}

		/// <summary>
		/// Left empty; entries are restored in Fixup.
		/// </summary>
		public void OnDeserialization(Object sender)
		{
		}

		public void Fixup()
		{
			if (m_DeserializationHashtable != null)
			{
				// Dictionary.Add throws if a key is already present.
				foreach (DictionaryEntry de in m_DeserializationHashtable)
					Dictionary.Add(de.Key, de.Value);
			}
			m_DeserializationHashtable = null;

			// Runs for every value now held, including entries added before Fixup, so each
			// TableItem's own fixup follows the copy.
			foreach (TableItem ti in Values)
				ti.Fixup();
		}

		public int PrimaryKeyCount
		{
			get
			{
				// For example, tables with 2 and 1 primary keys give 3.
				int n = 0;
				foreach(TableItem ti in Values)
					n += ti.PrimaryKeys.Count;

				return n;
			}
		}

		public int ForeignKeyCount
		{
			get
			{
				int n = 0;
				// ForeignKeys maps names to collections, so every collection is counted:
				// collections of 2 and 3 in one table and 1 in another give 6.
				foreach(TableItem ti in Values)
					foreach(ForeignKeyInfoCollection c in ti.ForeignKeys.Values)
						n += c.Count;

				return n;
			}
		}
	}
}
