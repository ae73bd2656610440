/*
 * A list that holds only ForeignKeyInfo items, built on CollectionBase; its insert, remove, set
 * and validate hooks throw ArgumentException for any other value, including null. Serialization
 * writes a version number and the inner ArrayList under fixed keys. The deserialization
 * constructor keeps that list aside. OnDeserialization adds the items back through Add once the
 * object graph is complete. Errors while writing are only shown in a message box; errors while
 * reading are shown and rethrown.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Summary description for ForeignKeyInfoCollection.
	/// </summary>
	[Serializable]
	public class ForeignKeyInfoCollection: 
		CollectionBase,
		ISerializable,
		IDeserializationCallback
	{
		/// <summary>
		/// Items read during deserialization wait here until OnDeserialization; null otherwise.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;
		public ForeignKeyInfoCollection()
		{
		}

		public ForeignKeyInfo this[int index]
		{
			get{return (ForeignKeyInfo)List[index];}
			set{List[index] = value;}
		}

		public int Add(ForeignKeyInfo value)
		{
			return List.Add(value);
		}

		public int IndexOf(ForeignKeyInfo value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, ForeignKeyInfo value)
		{
			List.Insert(index, value);
		}

		public void Remove(ForeignKeyInfo value)
		{
			List.Remove(value);
		}

		public bool Contains(ForeignKeyInfo value)
		{
			return List.Contains(value);
		}

		protected override void OnInsert(int index, object value)
		{
			if(!(value is ForeignKeyInfo))
				throw new ArgumentException("Value must be of type ForeignKeyInfo.");
		}

		protected override void OnRemove(int index, object value)
		{
			if(!(value is ForeignKeyInfo))
				throw new ArgumentException("Value must be of type ForeignKeyInfo.");
		}

		protected override void OnSet(int index, object oldValue, object value)
		{
			if(!(value is ForeignKeyInfo))
				throw new ArgumentException("Value must be of type ForeignKeyInfo.");
		}

		protected override void OnValidate(object value)
		{
			if(!(value is ForeignKeyInfo))
				throw new ArgumentException("Value must be of type ForeignKeyInfo.");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("ForeignKeyInfoCollectionVersion", 1);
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
		public ForeignKeyInfoCollection(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int Version = info.GetInt32("ForeignKeyInfoCollectionVersion");
				
				// A missing or mistyped entry throws, and the rethrow in the catch stops
				// deserialization.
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
				// Each element is cast to ForeignKeyInfo and passes through the type checks again
				// when added.
				foreach (ForeignKeyInfo fki in m_DeserializationArrayList)
					Add(fki);
			}
			// Reset so that a repeated callback cannot add the same items twice.
			m_DeserializationArrayList = null;
		}
	}
}
