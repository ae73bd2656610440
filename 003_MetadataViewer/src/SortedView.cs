using System;
using System.Collections;
using System.ComponentModel;

namespace MetadataViewer
{
	/// <summary>
	/// A bindable, sortable view over a metadata collection. The items are the collection's own
	/// Info objects, so the grid edits them in place through their IEditableObject members. The
	/// list name given to the grid is the view's type name, which the grid's table styles map.
	/// </summary>
	public class SortedView : IBindingList, ITypedList
	{
		private IList		m_List;
		private Type		m_ItemType;
		private ArrayList	m_View;
		private PropertyDescriptor	m_SortProperty = null;
		private ListSortDirection	m_SortDirection = ListSortDirection.Ascending;

		public event ListChangedEventHandler ListChanged;

		public SortedView(IList List, Type ItemType)
		{
			m_List = List;
			m_ItemType = ItemType;
			m_View = new ArrayList(List);
		}

		/// <summary>
		/// The collection this view shows.
		/// </summary>
		public IList List { get { return m_List; } }

		private void OnListChanged(ListChangedType Type, int Index)
		{
			if (ListChanged != null) ListChanged(this, new ListChangedEventArgs(Type, Index));
		}

		#region IBindingList Members
		public bool AllowNew { get { return true; } }
		public bool AllowEdit { get { return true; } }
		public bool AllowRemove { get { return true; } }
		public bool SupportsChangeNotification { get { return true; } }
		public bool SupportsSearching { get { return false; } }
		public bool SupportsSorting { get { return true; } }
		public bool IsSorted { get { return m_SortProperty != null; } }
		public PropertyDescriptor SortProperty { get { return m_SortProperty; } }
		public ListSortDirection SortDirection { get { return m_SortDirection; } }

		/// <summary>
		/// The new item joins the end of the collection and of the view.
		/// </summary>
		public object AddNew()
		{
			object o = Activator.CreateInstance(m_ItemType);
			m_List.Add(o);
			int i = m_View.Add(o);
			OnListChanged(ListChangedType.ItemAdded, i);
			return o;
		}

		public void ApplySort(PropertyDescriptor Property, ListSortDirection Direction)
		{
			m_SortProperty = Property;
			m_SortDirection = Direction;
			m_View.Sort(new Comparer(Property, Direction));
			OnListChanged(ListChangedType.Reset, -1);
		}

		public void RemoveSort()
		{
			m_SortProperty = null;
			m_View = new ArrayList(m_List);
			OnListChanged(ListChangedType.Reset, -1);
		}

		public void AddIndex(PropertyDescriptor Property) {}
		public void RemoveIndex(PropertyDescriptor Property) {}
		public int Find(PropertyDescriptor Property, object Key) { throw new NotSupportedException(); }
		#endregion

		#region IList Members
		public object this[int Index]
		{
			get { return m_View[Index]; }
			set { throw new NotSupportedException(); }
		}

		public int Count { get { return m_View.Count; } }
		public bool IsReadOnly { get { return false; } }
		public bool IsFixedSize { get { return false; } }
		public bool IsSynchronized { get { return false; } }
		public object SyncRoot { get { return this; } }

		public int Add(object Value) { throw new NotSupportedException(); }
		public void Insert(int Index, object Value) { throw new NotSupportedException(); }
		public void Clear() { throw new NotSupportedException(); }
		public bool Contains(object Value) { return m_View.Contains(Value); }
		public int IndexOf(object Value) { return m_View.IndexOf(Value); }
		public void Remove(object Value) { RemoveAt(IndexOf(Value)); }

		/// <summary>
		/// The item leaves the collection as well as the view.
		/// </summary>
		public void RemoveAt(int Index)
		{
			object o = m_View[Index];
			m_View.RemoveAt(Index);
			m_List.Remove(o);
			OnListChanged(ListChangedType.ItemDeleted, Index);
		}

		public void CopyTo(Array Array, int Index) { m_View.CopyTo(Array, Index); }
		public IEnumerator GetEnumerator() { return m_View.GetEnumerator(); }
		#endregion

		#region ITypedList Members
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] ListAccessors)
		{
			return TypeDescriptor.GetProperties(m_ItemType);
		}

		public string GetListName(PropertyDescriptor[] ListAccessors)
		{
			return GetType().Name;
		}
		#endregion

		/// <summary>
		/// Compares two items by the values of one property; null sorts first.
		/// </summary>
		private class Comparer : IComparer
		{
			private PropertyDescriptor	m_Property;
			private int					m_Sign;

			public Comparer(PropertyDescriptor Property, ListSortDirection Direction)
			{
				m_Property = Property;
				m_Sign = Direction == ListSortDirection.Ascending ? 1 : -1;
			}

			/// <summary>
			/// Values that cannot compare themselves (a Type) compare by their text.
			/// </summary>
			public int Compare(object x, object y)
			{
				object a = m_Property.GetValue(x);
				object b = m_Property.GetValue(y);
				if (a != null && !(a is IComparable)) { a = a.ToString(); b = Convert.ToString(b); }
				return m_Sign * System.Collections.Comparer.Default.Compare(a, b);
			}
		}
	}

	public class ColumnInfoSortedView : SortedView
	{
		public ColumnInfoSortedView(LanneZo.Metadata.ColumnInfoCollection List) : base(List, typeof(LanneZo.Metadata.ColumnInfo))
		{
		}
	}

	public class PrimaryKeyInfoSortedView : SortedView
	{
		public PrimaryKeyInfoSortedView(LanneZo.Metadata.PrimaryKeyInfoCollection List) : base(List, typeof(LanneZo.Metadata.PrimaryKeyInfo))
		{
		}
	}

	public class ForeignKeyInfoSortedView : SortedView
	{
		public ForeignKeyInfoSortedView(IList List) : base(List, typeof(LanneZo.Metadata.ForeignKeyInfo))
		{
		}
	}
}
