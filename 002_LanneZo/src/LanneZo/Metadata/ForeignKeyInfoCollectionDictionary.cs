/*
 * A Hashtable-based dictionary from string keys to ForeignKeyInfoCollection values; null values
 * are allowed, non-string keys are not. Serialization writes a version number and the inner
 * Hashtable. Deserialization only stores the table it reads. OnDeserialization does nothing, so
 * the entries appear only when Fixup is called; until then the dictionary is empty.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Summary description for ForeignKeyInfoCollectionDictionary.
	/// </summary>
	[Serializable]
	public class ForeignKeyInfoCollectionDictionary : 
		DictionaryBase,
		ISerializable,
		IDeserializationCallback
	{
		/// <summary>
		/// Holds the table read during deserialization until Fixup copies its entries; null
		/// otherwise.
		/// </summary>
		private Hashtable m_DeserializationHashtable = null;
		public ForeignKeyInfoCollectionDictionary()
		{
		}

		public ForeignKeyInfoCollection this[string key]
		{
			get
			{
				return (ForeignKeyInfoCollection) Dictionary[key];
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

		public void Add(string key, ForeignKeyInfoCollection value)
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
			// Insert, remove and set all use the same key and value checks in OnValidate.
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
			// Unlike TableItemDictionary, a null value passes this check.
			if (value != null && !(value is LanneZo.Metadata.ForeignKeyInfoCollection))
				throw new ArgumentException("Value must be a ForeignKeyInfoCollection.", "value");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("ForeignKeyInfoCollectionDictionaryVersion", 1);
				// The key must match the one the deserialization constructor reads.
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
		public ForeignKeyInfoCollectionDictionary(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int Version = info.GetInt32("ForeignKeyInfoCollectionDictionaryVersion");
				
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
		/// Does nothing here; entries are restored only by Fixup.
		/// </summary>
		public void OnDeserialization(Object sender)
		{
		}

		/// <summary>
		/// Copies the restored entries into the dictionary. Dictionary.Add throws on a key that is
		/// already present, so the dictionary should hold nothing before this runs.
		/// </summary>
		public void Fixup()
		{
			if (m_DeserializationHashtable != null)
			{
				foreach (DictionaryEntry de in m_DeserializationHashtable)
					Dictionary.Add(de.Key, de.Value);
			}
			// Cleared, so a second call copies nothing.
			m_DeserializationHashtable = null;
		}
	}
}
