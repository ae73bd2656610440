using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MetadataViewer
{
	/// <summary>
	/// A DataGrid that keeps, per table style, the column the user sorted by and the column
	/// widths. Both are keyed by the style's mapping name and kept in the registry between runs.
	/// </summary>
	public class UserDataGrid : System.Windows.Forms.DataGrid
	{
		private IDictionary m_SortProperties = new Hashtable();
		private IDictionary m_ColumnProperties = new Hashtable();
		private IBindingList m_BindingList = null;

		public IDictionary SortProperties { get { return m_SortProperties; } }
		public IDictionary ColumnProperties { get { return m_ColumnProperties; } }

		/// <summary>
		/// A newly bound sortable list is sorted as its style was last sorted, and a sort the user
		/// makes by clicking a column header is remembered for that style.
		/// </summary>
		protected override void OnDataSourceChanged(EventArgs e)
		{
			if (m_BindingList != null) m_BindingList.ListChanged -= new ListChangedEventHandler(OnListChanged);

			m_BindingList = this.DataSource as IBindingList;

			SortProperty sp = CurrentSortProperty();
			if (sp != null)
			{
				PropertyDescriptor pd = ((ITypedList)m_BindingList).GetItemProperties(null)[sp.Name];
				if (pd != null) m_BindingList.ApplySort(pd, sp.Direction);

				m_BindingList.ListChanged += new ListChangedEventHandler(OnListChanged);
			}

			base.OnDataSourceChanged(e);
		}

		private SortProperty CurrentSortProperty()
		{
			if (!(m_BindingList is ITypedList) || !m_BindingList.SupportsSorting) return null;

			return (SortProperty)m_SortProperties[((ITypedList)m_BindingList).GetListName(null)];
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType != ListChangedType.Reset || m_BindingList.SortProperty == null) return;

			SortProperty sp = CurrentSortProperty();
			sp.Name = m_BindingList.SortProperty.Name;
			sp.Direction = m_BindingList.SortDirection;
		}
	}

	/// <summary>
	/// The sort column and direction of one table style.
	/// </summary>
	public class SortProperty
	{
		private string m_sRegistryPath;

		public string Name = "";
		public ListSortDirection Direction = ListSortDirection.Ascending;

		public SortProperty(string sMappingName)
		{
			m_sRegistryPath = Global.DataGridRegistryPath + "\\" + sMappingName;

			using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(m_sRegistryPath))
			{
				if (Key == null) return;
				Name = (string)Key.GetValue("SortProperty", "");
				Direction = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), (string)Key.GetValue("SortDirection", "Ascending"));
			}
		}

		public void SaveToRegistry()
		{
			using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(m_sRegistryPath))
			{
				Key.SetValue("SortProperty", Name);
				Key.SetValue("SortDirection", Direction.ToString());
			}
		}
	}

	/// <summary>
	/// The column widths of one table style, keyed by property name: a column for every property
	/// of the item type, in the type's order.
	/// </summary>
	public class ColumnPropertyDictionary : Hashtable
	{
		private string m_sRegistryPath;
		private Type m_Type;

		public ColumnPropertyDictionary(string sMappingName, Type t)
		{
			m_sRegistryPath = Global.DataGridRegistryPath + "\\" + sMappingName + "\\Columns";
			m_Type = t;

			using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(m_sRegistryPath))
			{
				if (Key == null) return;
				foreach (string sName in Key.GetValueNames())
					this[sName] = Convert.ToInt32(Key.GetValue(sName));
			}
		}

		public void SetColumnStyles(DataGridTableStyle ts)
		{
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(m_Type))
			{
				DataGridColumnStyle cs = pd.PropertyType == typeof(bool) ? (DataGridColumnStyle)new DataGridBoolColumn() : new DataGridTextBoxColumn();
				cs.MappingName = pd.Name;
				cs.HeaderText = pd.Name;
				cs.ReadOnly = pd.IsReadOnly;
				if (Contains(pd.Name)) cs.Width = (int)this[pd.Name];
				ts.GridColumnStyles.Add(cs);
			}
		}

		public void UpdateFromGrid(DataGridTableStyle ts)
		{
			foreach (DataGridColumnStyle cs in ts.GridColumnStyles)
				this[cs.MappingName] = cs.Width;
		}

		public void SaveToRegistry()
		{
			using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(m_sRegistryPath))
			{
				foreach (DictionaryEntry de in this)
					Key.SetValue((string)de.Key, de.Value);
			}
		}
	}
}
