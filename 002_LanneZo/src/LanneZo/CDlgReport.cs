/*
 * Provides a tabbed modal dialog for editing a report's sections, sort orders, extra tables, extra
 * fields, where-criteria tree and algorithm scripts. The constructor builds a working report from
 * the report it is given. Each tab's handlers then change that working report and keep a list box,
 * or the where tree view, in step with it. Most list tabs use the same index in the list and in
 * the collection, but the sections list shows its pairs in reverse order. Pressing OK copies the
 * working report into the report that was passed in. Cancel closes the dialog without that copy.
 */
namespace LanneZo
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;

	#endregion

	/// <summary>
	/// Summary description for CDlgReport.
	/// </summary>
	internal class CDlgReport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tpSections;
		private System.Windows.Forms.Button btnUpSection;
		private System.Windows.Forms.Button btnDeleteSection;
		private System.Windows.Forms.Button btnDownSection;
		private System.Windows.Forms.ListBox lbSections;
		private System.Windows.Forms.Button btnNewSection;
		private System.Windows.Forms.Button btnEditSection;
		private System.Windows.Forms.TabPage tpOrder;
		private System.Windows.Forms.ListBox lbOrder;
		private System.Windows.Forms.Button btnNewOrder;
		private System.Windows.Forms.Button btnEditOrder;
		private System.Windows.Forms.Button btnDeleteOrder;
		private System.Windows.Forms.Button btnUpOrder;
		private System.Windows.Forms.Button btnDownOrder;
		private System.Windows.Forms.TabPage tpWhere;
		private CWhereTreeView whereTreeView;
		private System.Windows.Forms.TabPage tpTables;
		private System.Windows.Forms.Button btnWhereUp;
		private System.Windows.Forms.Button btnWhereDelete;
		private System.Windows.Forms.Button btnWhereDown;
		private System.Windows.Forms.Button btnWhereNew;
		private System.Windows.Forms.Button btnWhereEdit;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button btnWhereLeft;
		private System.Windows.Forms.Button btnWhereRight;
		private System.Windows.Forms.Button btnUpTable;
		private System.Windows.Forms.Button btnDeleteTable;
		private System.Windows.Forms.Button btnDownTable;
		private System.Windows.Forms.ListBox lbTables;
		private System.Windows.Forms.Button btnNewTable;
		private System.Windows.Forms.Button btnEditTable;
		private System.Windows.Forms.TabPage tabPageAlgorithms;
		private System.Windows.Forms.Button buttonEditCSharpAlgorithms;
		private System.Windows.Forms.TabPage tabPageFields;
		private System.Windows.Forms.Button buttonFieldsMoveUp;
		private System.Windows.Forms.Button buttonFieldsDelete;
		private System.Windows.Forms.Button buttonFieldsMoveDown;
		private System.Windows.Forms.ListBox listFields;
		private System.Windows.Forms.Button buttonFieldsNew;
		private System.Windows.Forms.Button buttonFieldsEdit;
		private System.Windows.Forms.Button buttonEditVBAlgorithms;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Help provider that the constructor points at the global help namespace and navigator,
		/// giving the dialog its own help keyword.
		/// </summary>
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		/// <summary>
		/// The report passed to the constructor; only buttonOK_Click writes to it.
		/// </summary>
		private LanneZo.Report.CReport m_realReport = null;

		/// <summary>
		/// Working report built from the passed report; every tab handler reads and changes this
		/// one.
		/// </summary>
		private LanneZo.Report.CReport m_workReport = null;

		/// <summary>
		/// Query helper opened on the report's connection string and handed to each new WhereItem
		/// on the Where tab.
		/// </summary>
		private CSql m_sql = null;

		/// <summary>
		/// The Init calls must run after InitializeComponent, because they fill controls it
		/// creates, and after m_workReport is set, because they read it.
		/// </summary>
		public CDlgReport(LanneZo.Report.CReport r)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.HelpProvider.HelpNamespace = LanneZo.Global.gHelpNamespace;
			this.HelpProvider.SetHelpNavigator(this, LanneZo.Global.gHelpNavigator);
			this.HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Report.htm");

			m_realReport = r;
			m_workReport = new LanneZo.Report.CReport(m_realReport);
			m_sql = new CSql(r.sConnection, null);

			InitSection();
			InitOrder();
			InitTables();
			InitFields();
			InitWhere();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer added container components, hence the null
			// check.
			if (disposing && components != null)
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpSections = new System.Windows.Forms.TabPage();
			this.btnUpSection = new System.Windows.Forms.Button();
			this.btnDeleteSection = new System.Windows.Forms.Button();
			this.btnDownSection = new System.Windows.Forms.Button();
			this.lbSections = new System.Windows.Forms.ListBox();
			this.btnNewSection = new System.Windows.Forms.Button();
			this.btnEditSection = new System.Windows.Forms.Button();
			this.tpOrder = new System.Windows.Forms.TabPage();
			this.btnDownOrder = new System.Windows.Forms.Button();
			this.btnUpOrder = new System.Windows.Forms.Button();
			this.btnDeleteOrder = new System.Windows.Forms.Button();
			this.btnEditOrder = new System.Windows.Forms.Button();
			this.btnNewOrder = new System.Windows.Forms.Button();
			this.lbOrder = new System.Windows.Forms.ListBox();
			this.tpTables = new System.Windows.Forms.TabPage();
			this.btnUpTable = new System.Windows.Forms.Button();
			this.btnDeleteTable = new System.Windows.Forms.Button();
			this.btnDownTable = new System.Windows.Forms.Button();
			this.lbTables = new System.Windows.Forms.ListBox();
			this.btnNewTable = new System.Windows.Forms.Button();
			this.btnEditTable = new System.Windows.Forms.Button();
			this.tabPageFields = new System.Windows.Forms.TabPage();
			this.buttonFieldsMoveUp = new System.Windows.Forms.Button();
			this.buttonFieldsDelete = new System.Windows.Forms.Button();
			this.buttonFieldsMoveDown = new System.Windows.Forms.Button();
			this.listFields = new System.Windows.Forms.ListBox();
			this.buttonFieldsNew = new System.Windows.Forms.Button();
			this.buttonFieldsEdit = new System.Windows.Forms.Button();
			this.tpWhere = new System.Windows.Forms.TabPage();
			this.whereTreeView = new LanneZo.CWhereTreeView();
			this.btnWhereUp = new System.Windows.Forms.Button();
			this.btnWhereDelete = new System.Windows.Forms.Button();
			this.btnWhereDown = new System.Windows.Forms.Button();
			this.btnWhereNew = new System.Windows.Forms.Button();
			this.btnWhereEdit = new System.Windows.Forms.Button();
			this.btnWhereLeft = new System.Windows.Forms.Button();
			this.btnWhereRight = new System.Windows.Forms.Button();
			this.tabPageAlgorithms = new System.Windows.Forms.TabPage();
			this.buttonEditCSharpAlgorithms = new System.Windows.Forms.Button();
			this.buttonEditVBAlgorithms = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tpSections.SuspendLayout();
			this.tpOrder.SuspendLayout();
			this.tpTables.SuspendLayout();
			this.tabPageFields.SuspendLayout();
			this.tpWhere.SuspendLayout();
			this.tabPageAlgorithms.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tabControl.Controls.Add(this.tpSections);
			this.tabControl.Controls.Add(this.tpOrder);
			this.tabControl.Controls.Add(this.tpTables);
			this.tabControl.Controls.Add(this.tabPageFields);
			this.tabControl.Controls.Add(this.tpWhere);
			this.tabControl.Controls.Add(this.tabPageAlgorithms);
			this.tabControl.HotTrack = true;
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(390, 310);
			this.tabControl.TabIndex = 8;
			// 
			// tpSections
			// 
			this.tpSections.Controls.Add(this.btnUpSection);
			this.tpSections.Controls.Add(this.btnDeleteSection);
			this.tpSections.Controls.Add(this.btnDownSection);
			this.tpSections.Controls.Add(this.lbSections);
			this.tpSections.Controls.Add(this.btnNewSection);
			this.tpSections.Controls.Add(this.btnEditSection);
			this.tpSections.Location = new System.Drawing.Point(4, 22);
			this.tpSections.Name = "tpSections";
			this.tpSections.Size = new System.Drawing.Size(382, 284);
			this.tpSections.TabIndex = 0;
			this.tpSections.Text = "Sections";
			this.tpSections.ToolTipText = "Group your report data with headers and footers";
			// 
			// btnUpSection
			// 
			this.btnUpSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpSection.Location = new System.Drawing.Point(296, 128);
			this.btnUpSection.Name = "btnUpSection";
			this.btnUpSection.TabIndex = 4;
			this.btnUpSection.Text = "Move up";
			this.btnUpSection.Click += new System.EventHandler(this.btnUpSection_Click);
			// 
			// btnDeleteSection
			// 
			this.btnDeleteSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteSection.Location = new System.Drawing.Point(296, 88);
			this.btnDeleteSection.Name = "btnDeleteSection";
			this.btnDeleteSection.TabIndex = 3;
			this.btnDeleteSection.Text = "Delete";
			this.btnDeleteSection.Click += new System.EventHandler(this.btnDeleteSection_Click);
			// 
			// btnDownSection
			// 
			this.btnDownSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDownSection.Location = new System.Drawing.Point(296, 168);
			this.btnDownSection.Name = "btnDownSection";
			this.btnDownSection.TabIndex = 5;
			this.btnDownSection.Text = "Move down";
			this.btnDownSection.Click += new System.EventHandler(this.btnDownSection_Click);
			// 
			// lbSections
			// 
			this.lbSections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbSections.Location = new System.Drawing.Point(8, 8);
			this.lbSections.Name = "lbSections";
			this.lbSections.Size = new System.Drawing.Size(280, 264);
			this.lbSections.TabIndex = 0;
			this.lbSections.DoubleClick += new System.EventHandler(this.lbSections_DoubleClick);
			// 
			// btnNewSection
			// 
			this.btnNewSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewSection.Location = new System.Drawing.Point(296, 8);
			this.btnNewSection.Name = "btnNewSection";
			this.btnNewSection.TabIndex = 1;
			this.btnNewSection.Text = "New";
			this.btnNewSection.Click += new System.EventHandler(this.btnNewSection_Click);
			// 
			// btnEditSection
			// 
			this.btnEditSection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditSection.Location = new System.Drawing.Point(296, 48);
			this.btnEditSection.Name = "btnEditSection";
			this.btnEditSection.TabIndex = 2;
			this.btnEditSection.Text = "Edit";
			this.btnEditSection.Click += new System.EventHandler(this.btnEditSection_Click);
			// 
			// tpOrder
			// 
			this.tpOrder.Controls.Add(this.btnDownOrder);
			this.tpOrder.Controls.Add(this.btnUpOrder);
			this.tpOrder.Controls.Add(this.btnDeleteOrder);
			this.tpOrder.Controls.Add(this.btnEditOrder);
			this.tpOrder.Controls.Add(this.btnNewOrder);
			this.tpOrder.Controls.Add(this.lbOrder);
			this.tpOrder.Location = new System.Drawing.Point(4, 22);
			this.tpOrder.Name = "tpOrder";
			this.tpOrder.Size = new System.Drawing.Size(382, 284);
			this.tpOrder.TabIndex = 1;
			this.tpOrder.Text = "Orders";
			this.tpOrder.ToolTipText = "Set the ordering of your data";
			// 
			// btnDownOrder
			// 
			this.btnDownOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDownOrder.Location = new System.Drawing.Point(296, 168);
			this.btnDownOrder.Name = "btnDownOrder";
			this.btnDownOrder.TabIndex = 6;
			this.btnDownOrder.Text = "Move down";
			this.btnDownOrder.Click += new System.EventHandler(this.btnDownOrder_Click);
			// 
			// btnUpOrder
			// 
			this.btnUpOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpOrder.Location = new System.Drawing.Point(296, 128);
			this.btnUpOrder.Name = "btnUpOrder";
			this.btnUpOrder.TabIndex = 5;
			this.btnUpOrder.Text = "Move up";
			this.btnUpOrder.Click += new System.EventHandler(this.btnUpOrder_Click);
			// 
			// btnDeleteOrder
			// 
			this.btnDeleteOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteOrder.Location = new System.Drawing.Point(296, 88);
			this.btnDeleteOrder.Name = "btnDeleteOrder";
			this.btnDeleteOrder.TabIndex = 4;
			this.btnDeleteOrder.Text = "Delete";
			this.btnDeleteOrder.Click += new System.EventHandler(this.btnDeleteOrder_Click);
			// 
			// btnEditOrder
			// 
			this.btnEditOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditOrder.Location = new System.Drawing.Point(296, 48);
			this.btnEditOrder.Name = "btnEditOrder";
			this.btnEditOrder.TabIndex = 2;
			this.btnEditOrder.Text = "Edit";
			this.btnEditOrder.Click += new System.EventHandler(this.btnEditOrder_Click);
			// 
			// btnNewOrder
			// 
			this.btnNewOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewOrder.Location = new System.Drawing.Point(296, 8);
			this.btnNewOrder.Name = "btnNewOrder";
			this.btnNewOrder.TabIndex = 1;
			this.btnNewOrder.Text = "New";
			this.btnNewOrder.Click += new System.EventHandler(this.btnNewOrder_Click);
			// 
			// lbOrder
			// 
			this.lbOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbOrder.Location = new System.Drawing.Point(8, 8);
			this.lbOrder.Name = "lbOrder";
			this.lbOrder.Size = new System.Drawing.Size(280, 264);
			this.lbOrder.TabIndex = 0;
			this.lbOrder.DoubleClick += new System.EventHandler(this.lbOrder_DoubleClick);
			// 
			// tpTables
			// 
			this.tpTables.Controls.Add(this.btnUpTable);
			this.tpTables.Controls.Add(this.btnDeleteTable);
			this.tpTables.Controls.Add(this.btnDownTable);
			this.tpTables.Controls.Add(this.lbTables);
			this.tpTables.Controls.Add(this.btnNewTable);
			this.tpTables.Controls.Add(this.btnEditTable);
			this.tpTables.Location = new System.Drawing.Point(4, 22);
			this.tpTables.Name = "tpTables";
			this.tpTables.Size = new System.Drawing.Size(382, 284);
			this.tpTables.TabIndex = 3;
			this.tpTables.Text = "Tables";
			this.tpTables.ToolTipText = "Specify additional tables as links";
			// 
			// btnUpTable
			// 
			this.btnUpTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpTable.Location = new System.Drawing.Point(298, 130);
			this.btnUpTable.Name = "btnUpTable";
			this.btnUpTable.TabIndex = 10;
			this.btnUpTable.Text = "Move up";
			this.btnUpTable.Click += new System.EventHandler(this.btnUpTable_Click);
			// 
			// btnDeleteTable
			// 
			this.btnDeleteTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteTable.Location = new System.Drawing.Point(298, 90);
			this.btnDeleteTable.Name = "btnDeleteTable";
			this.btnDeleteTable.TabIndex = 9;
			this.btnDeleteTable.Text = "Delete";
			this.btnDeleteTable.Click += new System.EventHandler(this.btnDeleteTable_Click);
			// 
			// btnDownTable
			// 
			this.btnDownTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDownTable.Location = new System.Drawing.Point(298, 170);
			this.btnDownTable.Name = "btnDownTable";
			this.btnDownTable.TabIndex = 11;
			this.btnDownTable.Text = "Move down";
			this.btnDownTable.Click += new System.EventHandler(this.btnDownTable_Click);
			// 
			// lbTables
			// 
			this.lbTables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbTables.Location = new System.Drawing.Point(10, 10);
			this.lbTables.Name = "lbTables";
			this.lbTables.Size = new System.Drawing.Size(280, 264);
			this.lbTables.TabIndex = 6;
			this.lbTables.DoubleClick += new System.EventHandler(this.lbTables_DoubleClick);
			// 
			// btnNewTable
			// 
			this.btnNewTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewTable.Location = new System.Drawing.Point(298, 10);
			this.btnNewTable.Name = "btnNewTable";
			this.btnNewTable.TabIndex = 7;
			this.btnNewTable.Text = "New";
			this.btnNewTable.Click += new System.EventHandler(this.btnNewTable_Click);
			// 
			// btnEditTable
			// 
			this.btnEditTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditTable.Location = new System.Drawing.Point(298, 50);
			this.btnEditTable.Name = "btnEditTable";
			this.btnEditTable.TabIndex = 8;
			this.btnEditTable.Text = "Edit";
			this.btnEditTable.Click += new System.EventHandler(this.btnEditTable_Click);
			// 
			// tabPageFields
			// 
			this.tabPageFields.Controls.Add(this.buttonFieldsMoveUp);
			this.tabPageFields.Controls.Add(this.buttonFieldsDelete);
			this.tabPageFields.Controls.Add(this.buttonFieldsMoveDown);
			this.tabPageFields.Controls.Add(this.listFields);
			this.tabPageFields.Controls.Add(this.buttonFieldsNew);
			this.tabPageFields.Controls.Add(this.buttonFieldsEdit);
			this.tabPageFields.Location = new System.Drawing.Point(4, 22);
			this.tabPageFields.Name = "tabPageFields";
			this.tabPageFields.Size = new System.Drawing.Size(382, 284);
			this.tabPageFields.TabIndex = 5;
			this.tabPageFields.Text = "Fields";
			this.tabPageFields.ToolTipText = "Add fields to your NorvavanReport";
			// 
			// buttonFieldsMoveUp
			// 
			this.buttonFieldsMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFieldsMoveUp.Location = new System.Drawing.Point(298, 130);
			this.buttonFieldsMoveUp.Name = "buttonFieldsMoveUp";
			this.buttonFieldsMoveUp.TabIndex = 16;
			this.buttonFieldsMoveUp.Text = "Move up";
			this.buttonFieldsMoveUp.Click += new System.EventHandler(this.buttonFieldsMoveUp_Click);
			// 
			// buttonFieldsDelete
			// 
			this.buttonFieldsDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFieldsDelete.Location = new System.Drawing.Point(298, 90);
			this.buttonFieldsDelete.Name = "buttonFieldsDelete";
			this.buttonFieldsDelete.TabIndex = 15;
			this.buttonFieldsDelete.Text = "Delete";
			this.buttonFieldsDelete.Click += new System.EventHandler(this.buttonFieldsDelete_Click);
			// 
			// buttonFieldsMoveDown
			// 
			this.buttonFieldsMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFieldsMoveDown.Location = new System.Drawing.Point(298, 170);
			this.buttonFieldsMoveDown.Name = "buttonFieldsMoveDown";
			this.buttonFieldsMoveDown.TabIndex = 17;
			this.buttonFieldsMoveDown.Text = "Move down";
			this.buttonFieldsMoveDown.Click += new System.EventHandler(this.buttonFieldsMoveDown_Click);
			// 
			// listFields
			// 
			this.listFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listFields.Location = new System.Drawing.Point(10, 10);
			this.listFields.Name = "listFields";
			this.listFields.Size = new System.Drawing.Size(280, 264);
			this.listFields.TabIndex = 12;
			this.listFields.DoubleClick += new System.EventHandler(this.listFields_DoubleClick);
			// 
			// buttonFieldsNew
			// 
			this.buttonFieldsNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFieldsNew.Location = new System.Drawing.Point(298, 10);
			this.buttonFieldsNew.Name = "buttonFieldsNew";
			this.buttonFieldsNew.TabIndex = 13;
			this.buttonFieldsNew.Text = "New";
			this.buttonFieldsNew.Click += new System.EventHandler(this.buttonFieldsNew_Click);
			// 
			// buttonFieldsEdit
			// 
			this.buttonFieldsEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFieldsEdit.Location = new System.Drawing.Point(298, 50);
			this.buttonFieldsEdit.Name = "buttonFieldsEdit";
			this.buttonFieldsEdit.TabIndex = 14;
			this.buttonFieldsEdit.Text = "Edit";
			this.buttonFieldsEdit.Click += new System.EventHandler(this.buttonFieldsEdit_Click);
			// 
			// tpWhere
			// 
			this.tpWhere.Controls.Add(this.whereTreeView);
			this.tpWhere.Controls.Add(this.btnWhereUp);
			this.tpWhere.Controls.Add(this.btnWhereDelete);
			this.tpWhere.Controls.Add(this.btnWhereDown);
			this.tpWhere.Controls.Add(this.btnWhereNew);
			this.tpWhere.Controls.Add(this.btnWhereEdit);
			this.tpWhere.Controls.Add(this.btnWhereLeft);
			this.tpWhere.Controls.Add(this.btnWhereRight);
			this.tpWhere.Location = new System.Drawing.Point(4, 22);
			this.tpWhere.Name = "tpWhere";
			this.tpWhere.Size = new System.Drawing.Size(382, 284);
			this.tpWhere.TabIndex = 2;
			this.tpWhere.Text = "Where";
			this.tpWhere.ToolTipText = "Search criteria to narrow the query";
			// 
			// whereTreeView
			// 
			this.whereTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.whereTreeView.FullRowSelect = true;
			this.whereTreeView.HideSelection = false;
			this.whereTreeView.ImageIndex = -1;
			this.whereTreeView.Location = new System.Drawing.Point(8, 8);
			this.whereTreeView.Name = "whereTreeView";
			this.whereTreeView.SelectedImageIndex = -1;
			this.whereTreeView.Size = new System.Drawing.Size(280, 264);
			this.whereTreeView.TabIndex = 0;
			this.whereTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.whereTreeView_KeyDown);
			this.whereTreeView.DoubleClick += new System.EventHandler(this.whereTreeView_DoubleClick);
			// 
			// btnWhereUp
			// 
			this.btnWhereUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereUp.Location = new System.Drawing.Point(296, 128);
			this.btnWhereUp.Name = "btnWhereUp";
			this.btnWhereUp.TabIndex = 4;
			this.btnWhereUp.Text = "Move up";
			this.btnWhereUp.Click += new System.EventHandler(this.btnWhereUp_Click);
			// 
			// btnWhereDelete
			// 
			this.btnWhereDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereDelete.Location = new System.Drawing.Point(296, 88);
			this.btnWhereDelete.Name = "btnWhereDelete";
			this.btnWhereDelete.TabIndex = 3;
			this.btnWhereDelete.Text = "Delete";
			this.btnWhereDelete.Click += new System.EventHandler(this.btnWhereDelete_Click);
			// 
			// btnWhereDown
			// 
			this.btnWhereDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereDown.Location = new System.Drawing.Point(296, 168);
			this.btnWhereDown.Name = "btnWhereDown";
			this.btnWhereDown.TabIndex = 5;
			this.btnWhereDown.Text = "Move down";
			this.btnWhereDown.Click += new System.EventHandler(this.btnWhereDown_Click);
			// 
			// btnWhereNew
			// 
			this.btnWhereNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereNew.Location = new System.Drawing.Point(296, 8);
			this.btnWhereNew.Name = "btnWhereNew";
			this.btnWhereNew.TabIndex = 1;
			this.btnWhereNew.Text = "New";
			this.btnWhereNew.Click += new System.EventHandler(this.btnWhereNew_Click);
			// 
			// btnWhereEdit
			// 
			this.btnWhereEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereEdit.Location = new System.Drawing.Point(296, 48);
			this.btnWhereEdit.Name = "btnWhereEdit";
			this.btnWhereEdit.TabIndex = 2;
			this.btnWhereEdit.Text = "Edit";
			this.btnWhereEdit.Click += new System.EventHandler(this.btnWhereEdit_Click);
			// 
			// btnWhereLeft
			// 
			this.btnWhereLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereLeft.Location = new System.Drawing.Point(296, 208);
			this.btnWhereLeft.Name = "btnWhereLeft";
			this.btnWhereLeft.TabIndex = 6;
			this.btnWhereLeft.Text = "Move left";
			this.btnWhereLeft.Click += new System.EventHandler(this.btnWhereLeft_Click);
			// 
			// btnWhereRight
			// 
			this.btnWhereRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWhereRight.Location = new System.Drawing.Point(296, 248);
			this.btnWhereRight.Name = "btnWhereRight";
			this.btnWhereRight.TabIndex = 7;
			this.btnWhereRight.Text = "Move right";
			this.btnWhereRight.Click += new System.EventHandler(this.btnWhereRight_Click);
			// 
			// tabPageAlgorithms
			// 
			this.tabPageAlgorithms.Controls.Add(this.buttonEditCSharpAlgorithms);
			this.tabPageAlgorithms.Controls.Add(this.buttonEditVBAlgorithms);
			this.tabPageAlgorithms.Location = new System.Drawing.Point(4, 22);
			this.tabPageAlgorithms.Name = "tabPageAlgorithms";
			this.tabPageAlgorithms.Size = new System.Drawing.Size(382, 284);
			this.tabPageAlgorithms.TabIndex = 4;
			this.tabPageAlgorithms.Text = "Algorithms";
			// 
			// buttonEditCSharpAlgorithms
			// 
			this.buttonEditCSharpAlgorithms.Location = new System.Drawing.Point(16, 16);
			this.buttonEditCSharpAlgorithms.Name = "buttonEditCSharpAlgorithms";
			this.buttonEditCSharpAlgorithms.Size = new System.Drawing.Size(120, 23);
			this.buttonEditCSharpAlgorithms.TabIndex = 0;
			this.buttonEditCSharpAlgorithms.Text = "Edit C# Algorithms...";
			this.buttonEditCSharpAlgorithms.Click += new System.EventHandler(this.buttonEditCSharpAlgorithms_Click);
			// 
			// buttonEditVBAlgorithms
			// 
			this.buttonEditVBAlgorithms.Location = new System.Drawing.Point(16, 56);
			this.buttonEditVBAlgorithms.Name = "buttonEditVBAlgorithms";
			this.buttonEditVBAlgorithms.Size = new System.Drawing.Size(120, 23);
			this.buttonEditVBAlgorithms.TabIndex = 0;
			this.buttonEditVBAlgorithms.Text = "Edit VB Algorithms...";
			this.buttonEditVBAlgorithms.Click += new System.EventHandler(this.buttonEditVBAlgorithms_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(88, 336);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(184, 336);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			// 
			// CDlgReport
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(408, 370);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.tabControl);
			this.MinimumSize = new System.Drawing.Size(416, 400);
			this.Name = "CDlgReport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report Properties";
			this.tabControl.ResumeLayout(false);
			this.tpSections.ResumeLayout(false);
			this.tpOrder.ResumeLayout(false);
			this.tpTables.ResumeLayout(false);
			this.tabPageFields.ResumeLayout(false);
			this.tpWhere.ResumeLayout(false);
			this.tabPageAlgorithms.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/////////////////////////////////////////////////////////////
		// Sections
		/////////////////////////////////////////////////////////////

		private void InitSection()
		{
			// Each pair is inserted at index 0, so the list comes out reversed. For pairs A, B, C
			// the list shows C, B, A, and list row i matches SectionPairs[Count-1-i]; every
			// section handler relies on this mapping.
			foreach (LanneZo.Report.CSectionPair sectionPair in m_workReport.SectionPairs)
			{
				this.lbSections.Items.Insert(0, sectionPair.sText);
			}
		}

		private void btnNewSection_Click(object sender, System.EventArgs e)
		{
			LanneZo.Report.CSectionPair sectionPair = new LanneZo.Report.CSectionPair(m_workReport);
			CDlgSectionPair dlg = new CDlgSectionPair(sectionPair, m_workReport);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			// Count is read before the model insert, so the text lands at the bottom of the list
			// while the pair goes to model index 0, keeping the reversed mapping. With 2 existing
			// pairs, the text goes to row 2 and the pair to index 0, and 3-1-2 = 0.
			this.lbSections.Items.Insert(m_workReport.SectionPairs.Count, sectionPair.sText);
			this.lbSections.SelectedIndex = m_workReport.SectionPairs.Count;
			m_workReport.SectionPairs.Insert(0, sectionPair);
		}

		private void btnEditSection_Click(object sender, System.EventArgs e)
		{
			int i = this.lbSections.SelectedIndex;
			if (i == -1) return;
			// Turns the list row into a model index: with 3 pairs, row 0 edits SectionPairs[2].
			LanneZo.Report.CSectionPair sectionPair = m_workReport.SectionPairs[m_workReport.SectionPairs.Count-1 - i];
			CDlgSectionPair dlg = new CDlgSectionPair(sectionPair, m_workReport);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			// The dialog changes the pair object itself, so only the displayed text is refreshed.
			this.lbSections.Items[i] = sectionPair.sText;
		}

		private void lbSections_DoubleClick(object sender, System.EventArgs e)
		{
			this.btnEditSection_Click(sender, e);
		}

		private void btnDeleteSection_Click(object sender, System.EventArgs e)
		{
			int i = this.lbSections.SelectedIndex;
			if (i == -1) return;
			this.lbSections.Items.RemoveAt(i);
			// The model has not shrunk yet at this point, so Count-1-i still names the pair that
			// was shown at row i.
			m_workReport.SectionPairs.RemoveAt(m_workReport.SectionPairs.Count-1 - i);
		}

		private void btnUpSection_Click(object sender, System.EventArgs e)
		{
			int i = this.lbSections.SelectedIndex;
			// Row 0 is already at the top, and -1 means nothing is selected; both leave everything
			// unchanged.
			if (i <= 0) return;
			this.lbSections.Items.RemoveAt(i);
			// The text is read from the model before MoveSectionPairOut runs, so it is still the
			// selected pair's text. Because the list is reversed, moving a row up means the pair
			// sits at a higher index in SectionPairs.
			this.lbSections.Items.Insert(i-1, m_workReport.SectionPairs[m_workReport.SectionPairs.Count-1 - i].sText);
			this.lbSections.SelectedIndex = i-1;
			m_workReport.MoveSectionPairOut(m_workReport.SectionPairs.Count-1 - i);
		}

		private void btnDownSection_Click(object sender, System.EventArgs e)
		{
			int i = this.lbSections.SelectedIndex;
			if (i == -1) return;
			// The bottom row has nowhere lower to go.
			if (i == this.lbSections.Items.Count-1) return;
			this.lbSections.Items.RemoveAt(i);
			this.lbSections.Items.Insert(i+1, m_workReport.SectionPairs[m_workReport.SectionPairs.Count-1 - i].sText);
			this.lbSections.SelectedIndex = i+1;
			// Moving down in the reversed list corresponds to a lower index in SectionPairs, which
			// is the opposite direction to btnUpSection_Click.
			m_workReport.MoveSectionPairIn(m_workReport.SectionPairs.Count-1 - i);
		}

		/////////////////////////////////////////////////////////////
		// Orders
		/////////////////////////////////////////////////////////////

		private void InitOrder()
		{
			foreach (LanneZo.Report.COrderItem orderItem in m_workReport.Orders)
			{
				// Orders are shown in collection order, so a list row and an Orders index are the
				// same number.
				this.lbOrder.Items.Add(orderItem.DisplayText);
			}	
		}

		private void btnNewOrder_Click(object sender, System.EventArgs e)
		{
			LanneZo.Report.COrderItem orderItem = new LanneZo.Report.COrderItem();
			CDlgOrder dlg = new CDlgOrder(m_workReport.metadata, orderItem);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			// Count is read before the model insert, so the list and the collection both append at
			// the same index.
			this.lbOrder.Items.Insert(m_workReport.Orders.Count, orderItem.DisplayText);
			this.lbOrder.SelectedIndex = m_workReport.Orders.Count;
			m_workReport.Orders.Insert(m_workReport.Orders.Count, orderItem);
		}

		private void btnEditOrder_Click(object sender, System.EventArgs e)
		{
			int i = this.lbOrder.SelectedIndex;
			if (i == -1) return;
			// The order item is edited in place by the dialog, so after OK only the list text is
			// refreshed.
			LanneZo.Report.COrderItem orderItem = m_workReport.Orders[i];
			CDlgOrder dlg = new CDlgOrder(m_workReport.metadata, orderItem);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			this.lbOrder.Items[i] = orderItem.DisplayText;
		}

		private void lbOrder_DoubleClick(object sender, System.EventArgs e)
		{
			this.btnEditOrder_Click(sender, e);
		}

		private void btnDeleteOrder_Click(object sender, System.EventArgs e)
		{
			int i = this.lbOrder.SelectedIndex;
			if (i == -1) return;
			this.lbOrder.Items.RemoveAt(i);
			m_workReport.Orders.RemoveAt(i);
		}

		private void btnUpOrder_Click(object sender, System.EventArgs e)
		{
			int i = this.lbOrder.SelectedIndex;
			if (i <= 0) return;
			this.lbOrder.Items.RemoveAt(i);
			// The text comes from Orders[i] before MoveOrderUp changes the collection, so the
			// moved row keeps its own text.
			this.lbOrder.Items.Insert(i-1, m_workReport.Orders[i].DisplayText);
			this.lbOrder.SelectedIndex = i-1;
			m_workReport.MoveOrderUp(i);
		}

		private void btnDownOrder_Click(object sender, System.EventArgs e)
		{
			int i = this.lbOrder.SelectedIndex;
			if (i == -1) return;
			if (i == this.lbOrder.Items.Count-1) return;
			this.lbOrder.Items.RemoveAt(i);
			// Reads Orders[i] before MoveOrderDown, for the same reason as in btnUpOrder_Click.
			this.lbOrder.Items.Insert(i+1, m_workReport.Orders[i].DisplayText);
			this.lbOrder.SelectedIndex = i+1;
			m_workReport.MoveOrderDown(i);
		}

		/////////////////////////////////////////////////////////////
		// Tables
		/////////////////////////////////////////////////////////////

		private void InitTables()
		{
			foreach (string sTable in m_workReport.ExtraTables)
			{
				this.lbTables.Items.Add(sTable);
			}
		}

		private void btnNewTable_Click(object sender, System.EventArgs e)
		{
			string sTable = null;
			// sTable is null for a new table; the chosen name comes back through dlg.sTable.
			CDlgExtraTable dlg = new CDlgExtraTable(m_workReport.metadata, sTable);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			sTable = dlg.sTable;
			this.lbTables.Items.Insert(m_workReport.ExtraTables.Count, sTable);
			this.lbTables.SelectedIndex = m_workReport.ExtraTables.Count;
			m_workReport.ExtraTables.Insert(m_workReport.ExtraTables.Count, sTable);
		}

		private void btnEditTable_Click(object sender, System.EventArgs e)
		{
			int i = this.lbTables.SelectedIndex;
			if (i == -1) return;
			string sTable = m_workReport.ExtraTables[i];
			CDlgExtraTable dlg = new CDlgExtraTable(m_workReport.metadata, sTable);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			sTable = dlg.sTable;
			this.lbTables.Items[i] = sTable;
			// Table names are plain strings, so the new value must be written back into the
			// collection as well as into the list.
			m_workReport.ExtraTables[i] = sTable;
		}

		private void lbTables_DoubleClick(object sender, System.EventArgs e)
		{
			this.btnEditTable_Click(sender, e);
		}

		private void btnDeleteTable_Click(object sender, System.EventArgs e)
		{
			int i = this.lbTables.SelectedIndex;
			if (i == -1) return;
			this.lbTables.Items.RemoveAt(i);
			m_workReport.ExtraTables.RemoveAt(i);
		}

		private void btnUpTable_Click(object sender, System.EventArgs e)
		{
			int i = this.lbTables.SelectedIndex;
			if (i <= 0) return;
			// The row object is captured before RemoveAt, because after removal SelectedItem no
			// longer refers to this row.
			object o = this.lbTables.SelectedItem;
			this.lbTables.Items.RemoveAt(i);
			this.lbTables.Items.Insert(i-1, o);
			this.lbTables.SelectedIndex = i-1;
			m_workReport.MoveExtraTableUp(i);
		}

		private void btnDownTable_Click(object sender, System.EventArgs e)
		{
			int i = this.lbTables.SelectedIndex;
			if (i == -1) return;
			if (i == this.lbTables.Items.Count-1) return;
			this.lbTables.Items.RemoveAt(i);
			// The name is read before MoveExtraTableDown, so the row reinserted at i+1 is the one
			// that was selected.
			this.lbTables.Items.Insert(i+1, m_workReport.ExtraTables[i]);
			this.lbTables.SelectedIndex = i+1;
			m_workReport.MoveExtraTableDown(i);
		}

		/////////////////////////////////////////////////////////////
		// Fields
		/////////////////////////////////////////////////////////////

		private void InitFields()
		{
			foreach (LanneZo.Report.CExtraField extraField in m_workReport.ExtraFields)
			{
				this.listFields.Items.Add(extraField.DisplayText);
			}
		}

		private void buttonFieldsNew_Click(object sender, System.EventArgs e)
		{
			LanneZo.Report.CExtraField extraField = new LanneZo.Report.CExtraField();
			CDlgExtraField dlg = new CDlgExtraField(m_workReport.metadata, extraField);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			// i is the count before insertion, so the field is appended at the same index in the
			// list and in the collection.
			int i = m_workReport.ExtraFields.Count;
			this.listFields.Items.Insert(i, extraField.DisplayText);
			this.listFields.SelectedIndex = i;
			m_workReport.ExtraFields.Insert(i, extraField);
		}

		private void buttonFieldsEdit_Click(object sender, System.EventArgs e)
		{
			int i = this.listFields.SelectedIndex;
			if (i == -1) return;
			LanneZo.Report.CExtraField extraField = m_workReport.ExtraFields[i];
			CDlgExtraField dlg = new CDlgExtraField(m_workReport.metadata, extraField);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			this.listFields.Items[i] = extraField.DisplayText;
		}

		private void listFields_DoubleClick(object sender, System.EventArgs e)
		{
			this.buttonFieldsEdit_Click(sender, e);
		}

		private void buttonFieldsDelete_Click(object sender, System.EventArgs e)
		{
			int i = this.listFields.SelectedIndex;
			if (i == -1) return;
			this.listFields.Items.RemoveAt(i);
			m_workReport.ExtraFields.RemoveAt(i);
		}

		private void buttonFieldsMoveUp_Click(object sender, System.EventArgs e)
		{
			int i = this.listFields.SelectedIndex;
			if (i <= 0) return;
			// Captured before RemoveAt for the same reason as in btnUpTable_Click.
			object o = this.listFields.SelectedItem;
			this.listFields.Items.RemoveAt(i);
			this.listFields.Items.Insert(i-1, o);
			this.listFields.SelectedIndex = i-1;
			m_workReport.MoveExtraFieldUp(i);
		}

		private void buttonFieldsMoveDown_Click(object sender, System.EventArgs e)
		{
			int i = this.listFields.SelectedIndex;
			if (i == -1) return;
			if (i == this.listFields.Items.Count-1) return;
			// The list moves its stored object, while MoveExtraFieldDown moves the collection
			// entry at the same index i.
			object o = this.listFields.SelectedItem;
			this.listFields.Items.RemoveAt(i);
			this.listFields.Items.Insert(i+1, o);
			this.listFields.SelectedIndex = i+1;
			m_workReport.MoveExtraFieldDown(i);
		}
	
		/////////////////////////////////////////////////////////////
		// Wheres
		/////////////////////////////////////////////////////////////

		private void InitWhere()
		{
			// The tree view takes the where tree itself, and the where buttons only forward to it,
			// so this tab keeps no index mapping of its own.
			this.whereTreeView.SetWhereTree(m_workReport.WhereTree);
		}

		private void whereTreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F5 asks the tree view to redisplay the tree.
			if (e.KeyCode == Keys.F5) whereTreeView.DisplayTree();
		}

		private void btnWhereNew_Click(object sender, System.EventArgs e)
		{
			// The new item is bound to the query helper and reaches the tree only if the where
			// dialog ends with OK.
			LanneZo.Where.WhereItem whereItem = new LanneZo.Where.WhereItem(m_sql);
			CDlgWhere dlg = new CDlgWhere(m_workReport, whereItem);
			if (dlg.ShowDialog(this) != DialogResult.OK) return;
			whereTreeView.AddNew(whereItem);
		}

		private void btnWhereEdit_Click(object sender, System.EventArgs e)
		{
			// The tree view works out the selected node and opens its editor against the working
			// report.
			whereTreeView.OnEdit(this.m_workReport);
		}

		private void whereTreeView_DoubleClick(object sender, System.EventArgs e)
		{
			this.btnWhereEdit_Click(sender, e);
		}

		private void btnWhereDelete_Click(object sender, System.EventArgs e)
		{
			whereTreeView.Delete();
		}

		private void btnWhereUp_Click(object sender, System.EventArgs e)
		{
			whereTreeView.MoveToPrevious();
		}

		private void btnWhereDown_Click(object sender, System.EventArgs e)
		{
			whereTreeView.MoveToNext();
		}

		private void btnWhereLeft_Click(object sender, System.EventArgs e)
		{
			whereTreeView.MoveToParent();
		}

		private void btnWhereRight_Click(object sender, System.EventArgs e)
		{
			whereTreeView.MoveToChild();
		}

		////////////////////////////////////////////////////////////

		private void buttonEditCSharpAlgorithms_Click(object sender, System.EventArgs e)
		{
			// Shown without an owner, and its result is ignored; the editor is given the working
			// report and its C# algorithms.
			CDlgAlgorithmsEdit dlgAlgorithmsEdit = new CDlgAlgorithmsEdit(m_workReport, m_workReport.CSharpAlgorithms);
			dlgAlgorithmsEdit.ShowDialog();
		}

		private void buttonEditVBAlgorithms_Click(object sender, System.EventArgs e)
		{
			// Same as the C# editor, but passes the VB algorithms of the working report.
			CDlgAlgorithmsEdit dlgAlgorithmsEdit = new CDlgAlgorithmsEdit(m_workReport, m_workReport.VBasicAlgorithms);
			dlgAlgorithmsEdit.ShowDialog();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Runs before the form closes, because the button's DialogResult is OK. Cancel has no
			// click handler, so closing with Cancel skips this copy.
			m_realReport.Copy(m_workReport);
		}
	}
}
