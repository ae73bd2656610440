/*
 * Lets the user edit one where item of a report: either an automatic comparison built from a left
 * operand, a function from listFunction and a right operand, or free text typed into textText.
 * Each operand can be a table and field, data picked through CDlgSelectData, or text typed or
 * edited in CDlgEditText. All edits go to m_workItem, a separate WhereItem built from the caller's
 * item, and btnOK_Click copies it back, so Cancel leaves the caller's item untouched. Setting a
 * control from code raises its change event, so every handler checks and sets m_bInternalUpdate to
 * keep such updates from being read as user input. After most changes the handlers re-read
 * m_workItem.Text into textText so that box follows the edited item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace LanneZo
{
    /// <summary>
    /// Where item dialog.
    /// </summary>
    internal class CDlgWhere : System.Windows.Forms.Form
	{
        /// <summary>
        /// Designer-created controls: the Left and Right groups each hold Table/Field, Data and
        /// Text radio buttons with their combos, buttons and text box, and groupAuto holds both
        /// groups around listFunction.
        /// </summary>
        private System.Windows.Forms.GroupBox groupText;
        private System.Windows.Forms.Button buttonText;
        private System.Windows.Forms.TextBox textText;
        private System.Windows.Forms.RadioButton radioText;
        private System.Windows.Forms.RadioButton radioAuto;
        private System.Windows.Forms.GroupBox groupAuto;
        private System.Windows.Forms.GroupBox groupRight;
        private System.Windows.Forms.TextBox textRightText;
        private System.Windows.Forms.RadioButton radioRightText;
        private System.Windows.Forms.ComboBox comboRightField;
        private System.Windows.Forms.Button buttonRightSelectData;
        private System.Windows.Forms.RadioButton radioRightTableField;
        private System.Windows.Forms.RadioButton radioRightData;
        private System.Windows.Forms.ComboBox comboRightTable;
        private System.Windows.Forms.Button buttonRightText;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.ListBox listFunction;
        private System.Windows.Forms.GroupBox groupLeft;
        private System.Windows.Forms.Button buttonLeftText;
        private System.Windows.Forms.TextBox textLeftText;
        private System.Windows.Forms.Button buttonLeftSelectData;
        private System.Windows.Forms.RadioButton radioLeftText;
        private System.Windows.Forms.RadioButton radioLeftData;
        private System.Windows.Forms.ComboBox comboLeftField;
        private System.Windows.Forms.ComboBox comboLeftTable;
        private System.Windows.Forms.RadioButton radioLeftTableField;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created inline rather than in InitializeComponent; its namespace, navigator and keyword
        /// are set in the constructor.
        /// </summary>
        private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

        /// <summary>
        /// Report whose connection string and metadata supply the table and field lists and are
        /// passed to the data selection dialog.
        /// </summary>
        private LanneZo.Report.CReport m_report = null;
        /// <summary>
        /// Caller's item; this dialog writes to it only in btnOK_Click, by copying m_workItem into
        /// it.
        /// </summary>
        private LanneZo.Where.WhereItem m_realItem = null;
        /// <summary>
        /// Working object that every handler edits; it is discarded unless OK is pressed.
        /// </summary>
        private LanneZo.Where.WhereItem m_workItem = null;
        /// <summary>
        /// Built in the constructor from the report's connection string and metadata.
        /// </summary>
        private CSql m_sql = null;
        /// <summary>
        /// True while code is changing controls; handlers that see it set return at once, so one
        /// change does not cascade through the other handlers (for example, filling textText from a
        /// radio handler would otherwise switch the item to text mode).
        /// </summary>
        private bool m_bInternalUpdate = false;

        //-------------------------------------------------------------
        /// <summary>Construct</summary>
        /// <pre>
        /// Preconditions:
        ///     report != null
        ///     report is fully initialised
        ///
        ///     item != null
        /// </pre>
        /// <post>
        ///     object is initialised
        /// </post>
        //-------------------------------------------------------------
        public CDlgWhere (LanneZo.Report.CReport report, LanneZo.Where.WhereItem item)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
            // Help comes from the shared help namespace and navigator in Global, opened at this
            // dialog's own topic keyword.
            HelpProvider.HelpNamespace = Global.gHelpNamespace;
            HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
            HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.WhereItem.htm");
            m_report = report;
            m_realItem = item;
            // Edits go to this second object so that a cancelled dialog changes nothing in
            // m_realItem.
            m_workItem = new LanneZo.Where.WhereItem(m_realItem);
            m_sql = new CSql (m_report.sConnection, m_report.metadata);
            // Held true for the whole load, because checking radio buttons and selecting combo and
            // list items below raises their change events.
            m_bInternalUpdate = true;
            // Only one of the two mode checks can match; if neither does, the designer default
            // (Auto checked) stays.
            if(m_workItem.Mode == LanneZo.Where.WhereItem.EMode.auto) radioAuto.Checked = true;
            if(m_workItem.Mode == LanneZo.Where.WhereItem.EMode.text) radioText.Checked = true;
            // If the lhs mode matches none of the three, the designer default (Table/Field
            // checked) stays.
            if(m_workItem.lhs.Mode == LanneZo.Where.WhereItemItem.EMode.field) radioLeftTableField.Checked = true;
            if(m_workItem.lhs.Mode == LanneZo.Where.WhereItemItem.EMode.data) radioLeftData.Checked = true;
            if(m_workItem.lhs.Mode == LanneZo.Where.WhereItemItem.EMode.text) radioLeftText.Checked = true;
            FillCombo.FillTables(m_report.metadata, comboLeftTable);
            // Tries to reselect the stored table name; if it is not in the list, SelectedIndex is
            // -1 and the next line falls back to the first table.
            comboLeftTable.SelectedItem = m_workItem.lhs.Table;
            if(comboLeftTable.SelectedIndex < 0) comboLeftTable.SelectedIndex = 0;
            // Writes the shown table back so the work item always names a table that is in the
            // list, even when the stored one was missing.
            m_workItem.lhs.Table = comboLeftTable.SelectedItem.ToString();
            // Field list depends on the chosen table, so it is filled only after the table is
            // settled.
            FillCombo.FillFields(m_report.metadata, comboLeftTable.SelectedItem.ToString(), comboLeftField);
            comboLeftField.SelectedItem = m_workItem.lhs.Field;
            // Same fallback as for the table: a stored field that the table lacks is replaced by
            // its first field, and the next line writes that back.
            if(comboLeftField.SelectedIndex < 0) comboLeftField.SelectedIndex = 0;
            m_workItem.lhs.Field =  comboLeftField.SelectedItem.ToString();
            textLeftText.Text = m_workItem.lhs.Text;

            // Starts at 8 (IsNotNull) so a function matching none of the checks below still leaves
            // a selection. The indices follow the order of listFunction's items: = is 0, <> 1, >
            // 2, >= 3, < 4, <= 5, Like 6, IsNull 7, IsNotNull 8, None 9; this chain and the one in
            // listFunction_SelectedIndexChanged must match that order.
            listFunction.SelectedIndex = 8;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.equals) listFunction.SelectedIndex = 0;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.notequals) listFunction.SelectedIndex = 1;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.greaterthan) listFunction.SelectedIndex = 2;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.greaterthanorequals) listFunction.SelectedIndex = 3;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.lessthan) listFunction.SelectedIndex = 4;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.lessthanorequals) listFunction.SelectedIndex = 5;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.like) listFunction.SelectedIndex = 6;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.isnull) listFunction.SelectedIndex = 7;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.isnotnull) listFunction.SelectedIndex = 8;
            if(m_workItem.Function == LanneZo.Where.WhereItem.EFunction.none) listFunction.SelectedIndex = 9;
            System.Diagnostics.Debug.Assert(listFunction.SelectedIndex >= 0);
            // Called after the function is selected, because EnableRHS reads
            // listFunction.SelectedIndex to decide whether the right side is used.
            EnableRHS();

            // Right operand is loaded the same way as the left, with the same fallback to the
            // first table and field.
            if(m_workItem.rhs.Mode == LanneZo.Where.WhereItemItem.EMode.field) radioRightTableField.Checked = true;
            if(m_workItem.rhs.Mode == LanneZo.Where.WhereItemItem.EMode.data) radioRightData.Checked = true;
            if(m_workItem.rhs.Mode == LanneZo.Where.WhereItemItem.EMode.text) radioRightText.Checked = true;
            FillCombo.FillTables(m_report.metadata, comboRightTable);
            comboRightTable.SelectedItem = m_workItem.rhs.Table;
            if(comboRightTable.SelectedIndex < 0) comboRightTable.SelectedIndex = 0;
            m_workItem.rhs.Table = comboRightTable.SelectedItem.ToString();
            FillCombo.FillFields(m_report.metadata, comboRightTable.SelectedItem.ToString(), comboRightField);
            comboRightField.SelectedItem = m_workItem.rhs.Field;
            if(comboRightField.SelectedIndex < 0) comboRightField.SelectedIndex = 0;
            m_workItem.rhs.Field = comboRightField.SelectedItem.ToString();
            textRightText.Text = m_workItem.rhs.Text;

            // Loaded last, once both operands and the function are set in the work item.
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True when called through Dispose rather than from the finalizer, so the designer
			// components are released only then; the base call always runs to release the form
			// itself.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlgWhere));
            this.groupText = new System.Windows.Forms.GroupBox();
            this.buttonText = new System.Windows.Forms.Button();
            this.textText = new System.Windows.Forms.TextBox();
            this.radioText = new System.Windows.Forms.RadioButton();
            this.radioAuto = new System.Windows.Forms.RadioButton();
            this.groupAuto = new System.Windows.Forms.GroupBox();
            this.groupRight = new System.Windows.Forms.GroupBox();
            this.textRightText = new System.Windows.Forms.TextBox();
            this.radioRightText = new System.Windows.Forms.RadioButton();
            this.comboRightField = new System.Windows.Forms.ComboBox();
            this.buttonRightSelectData = new System.Windows.Forms.Button();
            this.radioRightTableField = new System.Windows.Forms.RadioButton();
            this.radioRightData = new System.Windows.Forms.RadioButton();
            this.comboRightTable = new System.Windows.Forms.ComboBox();
            this.buttonRightText = new System.Windows.Forms.Button();
            this.labelFunction = new System.Windows.Forms.Label();
            this.listFunction = new System.Windows.Forms.ListBox();
            this.groupLeft = new System.Windows.Forms.GroupBox();
            this.buttonLeftText = new System.Windows.Forms.Button();
            this.textLeftText = new System.Windows.Forms.TextBox();
            this.buttonLeftSelectData = new System.Windows.Forms.Button();
            this.radioLeftText = new System.Windows.Forms.RadioButton();
            this.radioLeftData = new System.Windows.Forms.RadioButton();
            this.comboLeftField = new System.Windows.Forms.ComboBox();
            this.comboLeftTable = new System.Windows.Forms.ComboBox();
            this.radioLeftTableField = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupText.SuspendLayout();
            this.groupAuto.SuspendLayout();
            this.groupRight.SuspendLayout();
            this.groupLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupText
            // 
            this.groupText.Controls.Add(this.buttonText);
            this.groupText.Controls.Add(this.textText);
            this.groupText.Location = new System.Drawing.Point(56, 240);
            this.groupText.Name = "groupText";
            this.groupText.Size = new System.Drawing.Size(576, 48);
            this.groupText.TabIndex = 7;
            this.groupText.TabStop = false;
            // 
            // buttonText
            // 
            this.buttonText.Image = ((System.Drawing.Image)(resources.GetObject("buttonText.Image")));
            this.buttonText.Location = new System.Drawing.Point(528, 16);
            this.buttonText.Name = "buttonText";
            this.buttonText.Size = new System.Drawing.Size(32, 24);
            this.buttonText.TabIndex = 1;
            this.buttonText.Click += new System.EventHandler(this.buttonText_Click);
            // 
            // textText
            // 
            this.textText.Location = new System.Drawing.Point(16, 16);
            this.textText.Name = "textText";
            this.textText.Size = new System.Drawing.Size(512, 20);
            this.textText.TabIndex = 0;
            this.textText.Text = "textText";
            this.textText.TextChanged += new System.EventHandler(this.textText_TextChanged);
            // 
            // radioText
            // 
            this.radioText.Location = new System.Drawing.Point(8, 248);
            this.radioText.Name = "radioText";
            this.radioText.Size = new System.Drawing.Size(56, 24);
            this.radioText.TabIndex = 5;
            this.radioText.Text = "&Text";
            this.radioText.CheckedChanged += new System.EventHandler(this.radioText_CheckedChanged);
            // 
            // radioAuto
            // 
            this.radioAuto.Checked = true;
            this.radioAuto.Location = new System.Drawing.Point(8, 16);
            this.radioAuto.Name = "radioAuto";
            this.radioAuto.Size = new System.Drawing.Size(48, 24);
            this.radioAuto.TabIndex = 4;
            this.radioAuto.TabStop = true;
            this.radioAuto.Text = "&Auto";
            this.radioAuto.CheckedChanged += new System.EventHandler(this.radioAuto_CheckedChanged);
            // 
            // groupAuto
            // 
            this.groupAuto.Controls.Add(this.groupRight);
            this.groupAuto.Controls.Add(this.labelFunction);
            this.groupAuto.Controls.Add(this.listFunction);
            this.groupAuto.Controls.Add(this.groupLeft);
            this.groupAuto.Location = new System.Drawing.Point(56, 8);
            this.groupAuto.Name = "groupAuto";
            this.groupAuto.Size = new System.Drawing.Size(576, 224);
            this.groupAuto.TabIndex = 6;
            this.groupAuto.TabStop = false;
            // 
            // groupRight
            // 
            this.groupRight.Controls.Add(this.textRightText);
            this.groupRight.Controls.Add(this.radioRightText);
            this.groupRight.Controls.Add(this.comboRightField);
            this.groupRight.Controls.Add(this.buttonRightSelectData);
            this.groupRight.Controls.Add(this.radioRightTableField);
            this.groupRight.Controls.Add(this.radioRightData);
            this.groupRight.Controls.Add(this.comboRightTable);
            this.groupRight.Controls.Add(this.buttonRightText);
            this.groupRight.Location = new System.Drawing.Point(320, 16);
            this.groupRight.Name = "groupRight";
            this.groupRight.Size = new System.Drawing.Size(248, 200);
            this.groupRight.TabIndex = 3;
            this.groupRight.TabStop = false;
            this.groupRight.Text = "Right";
            // 
            // textRightText
            // 
            this.textRightText.Location = new System.Drawing.Point(16, 168);
            this.textRightText.Name = "textRightText";
            this.textRightText.Size = new System.Drawing.Size(192, 20);
            this.textRightText.TabIndex = 6;
            this.textRightText.Text = "tbRightText";
            this.textRightText.TextChanged += new System.EventHandler(this.textRightText_TextChanged);
            // 
            // radioRightText
            // 
            this.radioRightText.Location = new System.Drawing.Point(16, 144);
            this.radioRightText.Name = "radioRightText";
            this.radioRightText.TabIndex = 2;
            this.radioRightText.Text = "Text";
            this.radioRightText.CheckedChanged += new System.EventHandler(this.radioRightText_CheckedChanged);
            // 
            // comboRightField
            // 
            this.comboRightField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRightField.Location = new System.Drawing.Point(16, 64);
            this.comboRightField.Name = "comboRightField";
            this.comboRightField.Size = new System.Drawing.Size(224, 21);
            this.comboRightField.TabIndex = 4;
            this.comboRightField.SelectedIndexChanged += new System.EventHandler(this.comboRightField_SelectedIndexChanged);
            // 
            // buttonRightSelectData
            // 
            this.buttonRightSelectData.Location = new System.Drawing.Point(16, 112);
            this.buttonRightSelectData.Name = "buttonRightSelectData";
            this.buttonRightSelectData.Size = new System.Drawing.Size(224, 24);
            this.buttonRightSelectData.TabIndex = 5;
            this.buttonRightSelectData.Text = "Select Data...";
            this.buttonRightSelectData.Click += new System.EventHandler(this.buttonRightSelectData_Click);
            // 
            // radioRightTableField
            // 
            this.radioRightTableField.Location = new System.Drawing.Point(16, 16);
            this.radioRightTableField.Name = "radioRightTableField";
            this.radioRightTableField.TabIndex = 0;
            this.radioRightTableField.Text = "Table/Field";
            this.radioRightTableField.CheckedChanged += new System.EventHandler(this.radioRightTableField_CheckedChanged);
            // 
            // radioRightData
            // 
            this.radioRightData.Checked = true;
            this.radioRightData.Location = new System.Drawing.Point(16, 88);
            this.radioRightData.Name = "radioRightData";
            this.radioRightData.Size = new System.Drawing.Size(216, 24);
            this.radioRightData.TabIndex = 1;
            this.radioRightData.TabStop = true;
            this.radioRightData.Text = "Data from the database";
            this.radioRightData.CheckedChanged += new System.EventHandler(this.radioRightData_CheckedChanged);
            // 
            // comboRightTable
            // 
            this.comboRightTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRightTable.Location = new System.Drawing.Point(16, 40);
            this.comboRightTable.Name = "comboRightTable";
            this.comboRightTable.Size = new System.Drawing.Size(224, 21);
            this.comboRightTable.TabIndex = 3;
            this.comboRightTable.SelectedIndexChanged += new System.EventHandler(this.comboRightTable_SelectedIndexChanged);
            // 
            // buttonRightText
            // 
            this.buttonRightText.Image = ((System.Drawing.Image)(resources.GetObject("buttonRightText.Image")));
            this.buttonRightText.Location = new System.Drawing.Point(208, 168);
            this.buttonRightText.Name = "buttonRightText";
            this.buttonRightText.Size = new System.Drawing.Size(32, 24);
            this.buttonRightText.TabIndex = 7;
            this.buttonRightText.Click += new System.EventHandler(this.buttonRightText_Click);
            // 
            // labelFunction
            // 
            this.labelFunction.Location = new System.Drawing.Point(264, 24);
            this.labelFunction.Name = "labelFunction";
            this.labelFunction.Size = new System.Drawing.Size(32, 23);
            this.labelFunction.TabIndex = 2;
            this.labelFunction.Text = "Fn";
            this.labelFunction.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // listFunction
            // 
            this.listFunction.Items.AddRange(new object[] {
                                                              "=",
                                                              "<>",
                                                              ">",
                                                              ">=",
                                                              "<",
                                                              "<=",
                                                              "Like",
                                                              "IsNull",
                                                              "IsNotNull",
                                                              "None"});
            this.listFunction.Location = new System.Drawing.Point(256, 48);
            this.listFunction.Name = "listFunction";
            this.listFunction.Size = new System.Drawing.Size(56, 160);
            this.listFunction.TabIndex = 1;
            this.listFunction.SelectedIndexChanged += new System.EventHandler(this.listFunction_SelectedIndexChanged);
            // 
            // groupLeft
            // 
            this.groupLeft.Controls.Add(this.buttonLeftText);
            this.groupLeft.Controls.Add(this.textLeftText);
            this.groupLeft.Controls.Add(this.buttonLeftSelectData);
            this.groupLeft.Controls.Add(this.radioLeftText);
            this.groupLeft.Controls.Add(this.radioLeftData);
            this.groupLeft.Controls.Add(this.comboLeftField);
            this.groupLeft.Controls.Add(this.comboLeftTable);
            this.groupLeft.Controls.Add(this.radioLeftTableField);
            this.groupLeft.Location = new System.Drawing.Point(8, 16);
            this.groupLeft.Name = "groupLeft";
            this.groupLeft.Size = new System.Drawing.Size(240, 200);
            this.groupLeft.TabIndex = 0;
            this.groupLeft.TabStop = false;
            this.groupLeft.Text = "Left";
            // 
            // buttonLeftText
            // 
            this.buttonLeftText.Image = ((System.Drawing.Image)(resources.GetObject("buttonLeftText.Image")));
            this.buttonLeftText.Location = new System.Drawing.Point(200, 168);
            this.buttonLeftText.Name = "buttonLeftText";
            this.buttonLeftText.Size = new System.Drawing.Size(32, 24);
            this.buttonLeftText.TabIndex = 7;
            this.buttonLeftText.Click += new System.EventHandler(this.buttonLeftText_Click);
            // 
            // textLeftText
            // 
            this.textLeftText.Location = new System.Drawing.Point(16, 168);
            this.textLeftText.Name = "textLeftText";
            this.textLeftText.Size = new System.Drawing.Size(184, 20);
            this.textLeftText.TabIndex = 6;
            this.textLeftText.Text = "tbLeftText";
            this.textLeftText.TextChanged += new System.EventHandler(this.textLeftText_TextChanged);
            // 
            // buttonLeftSelectData
            // 
            this.buttonLeftSelectData.Location = new System.Drawing.Point(16, 112);
            this.buttonLeftSelectData.Name = "buttonLeftSelectData";
            this.buttonLeftSelectData.Size = new System.Drawing.Size(216, 24);
            this.buttonLeftSelectData.TabIndex = 5;
            this.buttonLeftSelectData.Text = "Select Data...";
            this.buttonLeftSelectData.Click += new System.EventHandler(this.buttonLeftSelectData_Click);
            // 
            // radioLeftText
            // 
            this.radioLeftText.Location = new System.Drawing.Point(16, 144);
            this.radioLeftText.Name = "radioLeftText";
            this.radioLeftText.TabIndex = 2;
            this.radioLeftText.Text = "Text";
            this.radioLeftText.CheckedChanged += new System.EventHandler(this.radioLeftText_CheckedChanged);
            // 
            // radioLeftData
            // 
            this.radioLeftData.Location = new System.Drawing.Point(16, 88);
            this.radioLeftData.Name = "radioLeftData";
            this.radioLeftData.Size = new System.Drawing.Size(216, 24);
            this.radioLeftData.TabIndex = 1;
            this.radioLeftData.Text = "Data from the database";
            this.radioLeftData.CheckedChanged += new System.EventHandler(this.radioLeftData_CheckedChanged);
            // 
            // comboLeftField
            // 
            this.comboLeftField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLeftField.Location = new System.Drawing.Point(16, 64);
            this.comboLeftField.Name = "comboLeftField";
            this.comboLeftField.Size = new System.Drawing.Size(216, 21);
            this.comboLeftField.TabIndex = 4;
            this.comboLeftField.SelectedIndexChanged += new System.EventHandler(this.comboLeftField_SelectedIndexChanged);
            // 
            // comboLeftTable
            // 
            this.comboLeftTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLeftTable.Location = new System.Drawing.Point(16, 40);
            this.comboLeftTable.Name = "comboLeftTable";
            this.comboLeftTable.Size = new System.Drawing.Size(216, 21);
            this.comboLeftTable.TabIndex = 3;
            this.comboLeftTable.SelectedIndexChanged += new System.EventHandler(this.comboLeftTable_SelectedIndexChanged);
            // 
            // radioLeftTableField
            // 
            this.radioLeftTableField.Checked = true;
            this.radioLeftTableField.Location = new System.Drawing.Point(16, 16);
            this.radioLeftTableField.Name = "radioLeftTableField";
            this.radioLeftTableField.TabIndex = 0;
            this.radioLeftTableField.TabStop = true;
            this.radioLeftTableField.Text = "Table/Field";
            this.radioLeftTableField.CheckedChanged += new System.EventHandler(this.radioLeftTableField_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(228, 312);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(332, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            // 
            // CDlgWhere
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(634, 352);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupText);
            this.Controls.Add(this.radioText);
            this.Controls.Add(this.radioAuto);
            this.Controls.Add(this.groupAuto);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CDlgWhere";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Where Item";
            this.groupText.ResumeLayout(false);
            this.groupAuto.ResumeLayout(false);
            this.groupRight.ResumeLayout(false);
            this.groupLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        //-------------------------------------------------------------
        /// <summary>OK</summary>
		/// <pre>
		/// Preconditions:
		///		true
		/// </pre>
		//-------------------------------------------------------------
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The OK button's DialogResult closes the dialog; before that, the caller's item takes
            // the values of the work item.
            m_realItem.Copy(m_workItem);
        }

        //-------------------------------------------------------------
        private void radioAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            // CheckedChanged fires on the radio button losing the check as well as the one gaining
            // it; only the gaining one acts.
            if(!radioAuto.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.Mode = LanneZo.Where.WhereItem.EMode.auto;
            // Auto mode shows the item's own Text in textText, replacing whatever was typed there.
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioText_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!radioText.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            // Unlike the Auto handler, textText is left as it is, so the typed text stays in
            // place.
            m_workItem.Mode = LanneZo.Where.WhereItem.EMode.text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void textText_TextChanged(object sender, System.EventArgs e)
        {
            // Runs whenever textText changes; code in the other handlers sets the flag first, so
            // only user typing gets past this check.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            // Typing is taken as choosing text mode, so the Text radio button is checked; its own
            // handler returns because the flag is set.
            radioText.Checked = true;
            m_workItem.Mode = LanneZo.Where.WhereItem.EMode.text;
            m_workItem.Text = textText.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void buttonText_Click(object sender, System.EventArgs e)
        {
            // Opens the edit dialog on the current text; on any result but OK the dialog is
            // disposed and nothing changes.
            CDlgEditText dlg = new CDlgEditText(m_workItem.Text);
            if(dlg.ShowDialog(this) != DialogResult.OK) { dlg.Dispose(); return; }
            // Reached only from a user click, so no internal update should be in progress.
            System.Diagnostics.Debug.Assert(!m_bInternalUpdate);
            m_bInternalUpdate = true;
            radioText.Checked = true;
            m_workItem.Mode = LanneZo.Where.WhereItem.EMode.text;
            m_workItem.Text = dlg.text;
            dlg.Dispose();
            // Set under the flag so textText_TextChanged does not run again for the same text.
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioLeftTableField_CheckedChanged(object sender, System.EventArgs e)
        {
            // Same pattern as the other radio handlers: act only on the button that became checked
            // and not during an internal update.
            if(!radioLeftTableField.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.field;
            // Shows the operand's Text after the mode change and then re-reads the item's Text
            // into textText.
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioLeftData_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!radioLeftData.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.data;
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioLeftText_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!radioLeftText.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void comboLeftTable_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Left table changed by the user: the field list is rebuilt for the new table before
            // anything is stored.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            FillCombo.FillFields(m_report.metadata, comboLeftTable.SelectedItem.ToString(), comboLeftField);
            // Keeps the previous field name when the new table also has it; for example, if
            // lhs.Field is a name that sits at position 3 in the new table, index 3 is selected,
            // otherwise index 0.
            comboLeftField.SelectedItem = m_workItem.lhs.Field;
            if(comboLeftField.SelectedIndex < 0) comboLeftField.SelectedIndex = 0;
            // Table and field are stored together so the work item never pairs a field with the
            // wrong table.
            m_workItem.lhs.Table = comboLeftTable.SelectedItem.ToString();
            m_workItem.lhs.Field =  comboLeftField.SelectedItem.ToString();
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void comboLeftField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Stores the newly picked field and refreshes the operand text box and textText from
            // the work item.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.lhs.Field = comboLeftField.SelectedItem.ToString();
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void buttonLeftSelectData_Click(object sender, System.EventArgs e)
        {
            // Seeds the selection dialog with the operand's current table, field and data; after
            // OK the choice is read back from s.
            CSelectData s = new CSelectData(m_workItem.lhs.Table, m_workItem.lhs.Field, m_workItem.lhs.Data);
            CDlgSelectData dlg = new CDlgSelectData(m_report, s);
            DialogResult result = dlg.ShowDialog(this);
            // Disposed before the result is checked; only the result value and s are used
            // afterwards.
            dlg.Dispose();
            if(result != DialogResult.OK) return;
            System.Diagnostics.Debug.Assert(!m_bInternalUpdate);
            m_bInternalUpdate = true;
            // Picking data switches the operand to data mode and checks Data; the flag keeps the
            // radio and combo handlers below from running.
            radioLeftData.Checked = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.data;
            // comboLeftTable_SelectedIndexChanged is blocked by the flag, so the field list is
            // refilled here for the chosen table.
            comboLeftTable.SelectedItem = s.sTable;
            m_workItem.lhs.Table = comboLeftTable.SelectedItem.ToString();
            FillCombo.FillFields(m_report.metadata, comboLeftTable.SelectedItem.ToString(), comboLeftField);
            comboLeftField.SelectedItem = s.sField;
            m_workItem.lhs.Field = comboLeftField.SelectedItem.ToString();
            // Data is stored last, after table and field, and then both text boxes are refreshed
            // from the work item.
            m_workItem.lhs.Data = s.oData;
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void textLeftText_TextChanged(object sender, System.EventArgs e)
        {
            // Typing in the left text box switches the left operand to text mode and stores what
            // was typed.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            radioLeftText.Checked = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            m_workItem.lhs.Text = textLeftText.Text;
            // textText is set under the flag, so textText_TextChanged does not treat the refresh
            // as user typing.
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void buttonLeftText_Click(object sender, System.EventArgs e)
        {
            // Same flow as buttonText_Click, applied to the left operand's text, and refreshing
            // both the left text box and textText.
            CDlgEditText dlg = new CDlgEditText(m_workItem.lhs.Text);
            if(dlg.ShowDialog(this) != DialogResult.OK) { dlg.Dispose(); return; }
            System.Diagnostics.Debug.Assert(!m_bInternalUpdate);
            m_bInternalUpdate = true;
            radioLeftText.Checked = true;
            m_workItem.lhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            m_workItem.lhs.Text = dlg.text;
            dlg.Dispose();
            textLeftText.Text = m_workItem.lhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void listFunction_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Maps the selected index to the function, in the same order as the constructor, e.g.
            // index 6 is Like; an index outside 0 to 9 leaves the function unchanged.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            if(listFunction.SelectedIndex == 0) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.equals;
            if(listFunction.SelectedIndex == 1) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.notequals;
            if(listFunction.SelectedIndex == 2) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.greaterthan;
            if(listFunction.SelectedIndex == 3) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.greaterthanorequals;
            if(listFunction.SelectedIndex == 4) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.lessthan;
            if(listFunction.SelectedIndex == 5) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.lessthanorequals;
            if(listFunction.SelectedIndex == 6) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.like;
            if(listFunction.SelectedIndex == 7) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.isnull;
            if(listFunction.SelectedIndex == 8) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.isnotnull;
            if(listFunction.SelectedIndex == 9) m_workItem.Function = LanneZo.Where.WhereItem.EFunction.none;
            // Called before refreshing textText so the right side is enabled or disabled as soon
            // as the function changes.
            EnableRHS();
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void EnableRHS()
        {
            // Indices 7 (IsNull) and 8 (IsNotNull) are the only functions that disable the
            // right-hand controls; every other index, including None, leaves them enabled.
            bool bRHS = true;
            if(listFunction.SelectedIndex == 7) bRHS = false;
            if(listFunction.SelectedIndex == 8) bRHS = false;
            groupRight.Enabled = bRHS;
            radioRightTableField.Enabled = bRHS;
            comboRightTable.Enabled = bRHS;
            comboRightField.Enabled = bRHS;
            radioRightData.Enabled = bRHS;
            buttonRightSelectData.Enabled = bRHS;
            radioRightText.Enabled = bRHS;
            textRightText.Enabled = bRHS;
        }

        //-------------------------------------------------------------
        private void radioRightTableField_CheckedChanged(object sender, System.EventArgs e)
        {
            // Right-hand radio handlers mirror the left ones, working on m_workItem.rhs and
            // textRightText.
            if(!radioRightTableField.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.field;
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioRightData_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!radioRightData.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.data;
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void radioRightText_CheckedChanged(object sender, System.EventArgs e)
        {
            if(!radioRightText.Checked) return;
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void comboRightTable_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Same as the left table handler: refills the right field list, keeps the old field
            // name when the new table has it, otherwise falls back to the first field.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            FillCombo.FillFields(m_report.metadata, comboRightTable.SelectedItem.ToString(), comboRightField);
            comboRightField.SelectedItem = m_workItem.rhs.Field;
            if(comboRightField.SelectedIndex < 0) comboRightField.SelectedIndex = 0;
            m_workItem.rhs.Table = comboRightTable.SelectedItem.ToString();
            m_workItem.rhs.Field =  comboRightField.SelectedItem.ToString();
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void comboRightField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Stores the newly picked right field and refreshes textRightText and textText from
            // the work item.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            m_workItem.rhs.Field = comboRightField.SelectedItem.ToString();
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void buttonRightSelectData_Click(object sender, System.EventArgs e)
        {
            // Same flow as buttonLeftSelectData_Click, reading the result back from s into the
            // right operand.
            CSelectData s = new CSelectData(m_workItem.rhs.Table, m_workItem.rhs.Field, m_workItem.rhs.Data);
            CDlgSelectData dlg = new CDlgSelectData(m_report, s);
            DialogResult result = dlg.ShowDialog(this);
            dlg.Dispose();
            if(result != DialogResult.OK) return;
            System.Diagnostics.Debug.Assert(!m_bInternalUpdate);
            m_bInternalUpdate = true;
            radioRightData.Checked = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.data;
            // Right field list is refilled here, since the flag blocks
            // comboRightTable_SelectedIndexChanged.
            comboRightTable.SelectedItem = s.sTable;
            m_workItem.rhs.Table = comboRightTable.SelectedItem.ToString();
            FillCombo.FillFields(m_report.metadata, comboRightTable.SelectedItem.ToString(), comboRightField);
            comboRightField.SelectedItem = s.sField;
            m_workItem.rhs.Field = comboRightField.SelectedItem.ToString();
            m_workItem.rhs.Data = s.oData;
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void textRightText_TextChanged(object sender, System.EventArgs e)
        {
            // Typing in the right text box checks Text, switches the right operand to text mode
            // and stores what was typed.
            if(m_bInternalUpdate) return;
            m_bInternalUpdate = true;
            radioRightText.Checked = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            m_workItem.rhs.Text = textRightText.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }

        //-------------------------------------------------------------
        private void buttonRightText_Click(object sender, System.EventArgs e)
        {
            // Same flow as buttonLeftText_Click, applied to the right operand's text.
            CDlgEditText dlg = new CDlgEditText(m_workItem.rhs.Text);
            if(dlg.ShowDialog(this) != DialogResult.OK) { dlg.Dispose(); return; }
            System.Diagnostics.Debug.Assert(!m_bInternalUpdate);
            m_bInternalUpdate = true;
            radioRightText.Checked = true;
            m_workItem.rhs.Mode = LanneZo.Where.WhereItemItem.EMode.text;
            m_workItem.rhs.Text = dlg.text;
            dlg.Dispose();
            textRightText.Text = m_workItem.rhs.Text;
            textText.Text = m_workItem.Text;
            m_bInternalUpdate = false;
        }
    }
}
