/*
 * A list that holds only PrimaryKeyInfo items, built on CollectionBase; each hook throws
 * ArgumentException for a value of another type or for null. Serialization saves a version number
 * and the inner ArrayList. The deserialization constructor only keeps the list aside.
 * OnDeserialization adds those items back through Add after the whole object graph has been read.
 * Failures while saving are only shown in a message box; failures while loading are shown and
 * rethrown.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Summary description for PrimaryKeyInfoCollection.
	/// </summary>
	[Serializable]
	public class PrimaryKeyInfoCollection: 
		CollectionBase,
		ISerializable,
		IDeserializationCallback
	{
		/// <summary>
		/// The list read during deserialization waits here until OnDeserialization; null otherwise.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;
		public PrimaryKeyInfoCollection()
		{
		}

		public PrimaryKeyInfo this[int index]
		{
			get{return (PrimaryKeyInfo)List[index];}
			set{List[index] = value;}
		}

		public int Add(PrimaryKeyInfo value)
		{
			return List.Add(value);
		}

		public int IndexOf(PrimaryKeyInfo value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, PrimaryKeyInfo value)
		{
			List.Insert(index, value);
		}

		public void Remove(PrimaryKeyInfo value)
		{
			List.Remove(value);
		}

		public bool Contains(PrimaryKeyInfo value)
		{
			return List.Contains(value);
		}

		protected override void OnInsert(int index, object value)
		{
			if(!(value is PrimaryKeyInfo))
				throw new ArgumentException("Value must be of type PrimaryKeyInfo.");
		}

		protected override void OnRemove(int index, object value)
		{
			if(!(value is PrimaryKeyInfo))
				throw new ArgumentException("Value must be of type PrimaryKeyInfo.");
		}

		protected override void OnSet(int index, object oldValue, object value)
		{
			if(!(value is PrimaryKeyInfo))
				throw new ArgumentException("Value must be of type PrimaryKeyInfo.");
		}

		protected override void OnValidate(object value)
		{
			// Add, Insert and the indexer's setter all reach this check, so a wrong type never
			// enters the list.
			if(!(value is PrimaryKeyInfo))
				throw new ArgumentException("Value must be of type PrimaryKeyInfo.");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("PrimaryKeyInfoCollectionVersion", 1);
				// The deserialization constructor reads this same key.
				info.AddValue("CollectionBaseInnerList", InnerList);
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
		public PrimaryKeyInfoCollection(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int Version = info.GetInt32("PrimaryKeyInfoCollectionVersion");
				
				// If this throws, the catch shows the error and rethrows, and the collection is
				// not built.
				m_DeserializationArrayList = 
					(ArrayList) info.GetValue("CollectionBaseInnerList", typeof(ArrayList));
			}
			catch (Exception Exc)
			{
				MessageBox.Show(Exc.ToString());
				throw;
			}
			return;
		}
		public void OnDeserialization(Object sender)
		{
			if (m_DeserializationArrayList != null)
			{
				// Each element is cast to PrimaryKeyInfo and checked again by the hooks as it is
				// added.
				foreach (PrimaryKeyInfo pki in m_DeserializationArrayList)
					Add(pki);
			}
			// Set to null so that later calls do nothing.
			m_DeserializationArrayList = null;
		}
	}
}
