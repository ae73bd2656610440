/*
 * A list that holds only ColumnInfo items, built on CollectionBase, whose hooks reject any other
 * value. It serializes a version number and its inner ArrayList. On deserialization the
 * constructor only keeps that list aside. OnDeserialization then adds the items back once the
 * object graph is complete. Errors are shown in a message box; on the reading side they are also
 * rethrown.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace LanneZo.Metadata
{
	/// <summary>
	/// Summary description for ColumnInfoCollection.
	/// </summary>
	[Serializable]
	public class ColumnInfoCollection: 
		CollectionBase,
		ISerializable,
		IDeserializationCallback
	{
		/// <summary>
		/// Holds the list read by the deserialization constructor until OnDeserialization adds its
		/// items; it is null at all other times.
		/// </summary>
		private ArrayList m_DeserializationArrayList = null;
		public ColumnInfoCollection()
		{
		}

		public ColumnInfo this[int index]
		{
			get{return (ColumnInfo)List[index];}
			set{List[index] = value;}
		}

		public int Add(ColumnInfo value)
		{
			return List.Add(value);
		}

		public int IndexOf(ColumnInfo value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, ColumnInfo value)
		{
			List.Insert(index, value);
		}

		public void Remove(ColumnInfo value)
		{
			List.Remove(value);
		}

		public bool Contains(ColumnInfo value)
		{
			return List.Contains(value);
		}

		protected override void OnInsert(int index, object value)
		{
			// A null value fails the type test too, so null entries are rejected.
			if(!(value is ColumnInfo))
				throw new ArgumentException("Value must be of type ColumnInfo.");
		}

		protected override void OnRemove(int index, object value)
		{
			if(!(value is ColumnInfo))
				throw new ArgumentException("Value must be of type ColumnInfo.");
		}

		protected override void OnSet(int index, object oldValue, object value)
		{
			if(!(value is ColumnInfo))
				throw new ArgumentException("Value must be of type ColumnInfo.");
		}

		protected override void OnValidate(object value)
		{
			if(!(value is ColumnInfo))
				throw new ArgumentException("Value must be of type ColumnInfo.");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("ColumnInfoCollectionVersion", 1);
				// Stored under the same key the deserialization constructor reads.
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
		public ColumnInfoCollection(SerializationInfo info, StreamingContext context)
		{
			try
			{
				int Version = info.GetInt32("ColumnInfoCollectionVersion");
				
				// If a key is missing, GetInt32 or GetValue throws; the catch shows the error and
				// rethrows it, so the object is not created.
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
				// Going through Add runs the type checks again for each item, and the foreach cast
				// throws if an element is not a ColumnInfo.
				foreach (ColumnInfo ci in m_DeserializationArrayList)
					Add(ci);
			}
			// Cleared so that a second call adds nothing.
			m_DeserializationArrayList = null;
		}
	}
}
