/*
 * Edits one sort entry of a report, made of a table, a field of that table and a direction. The
 * constructor lists the tables from the metadata and then copies the COrderItem into the controls.
 * Only btnOK_Click writes back, so Cancel leaves the item unchanged. Choosing another table
 * refills the field list for that table.
 */
namespace LanneZo {
#region Header
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Report;
using LanneZo.Metadata;

#endregion 

internal class CDlgOrder : System.Windows.Forms.Form {

	#region Class Declarations

	private ComboBox cbField;
	private Label lblField;
	private ComboBox cbTable;
	private Label lblTable;
	private RadioButton rbAscending;
	private RadioButton rbDescending;
	private Button btnCancel;
	private System.Windows.Forms.Button btnOK;

	private System.ComponentModel.Container components = null;
    private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

    private CMetadata   m_metadata = null;
    private COrderItem  m_OrderItem = null;
	#endregion

	#region Constructors

	public CDlgOrder(CMetadata metadata,COrderItem OrderItem) {
      InitializeComponent();
      HelpProvider.HelpNamespace = Global.gHelpNamespace;
      HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
      HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Order.htm");

      m_metadata = metadata;
      m_OrderItem = OrderItem;
      // The tables must be listed before SetFromOrderItem, which selects one of them.
      FillCombo.FillTables(m_metadata,cbTable);
      SetFromOrderItem();
	}

	#endregion

	#region Methods
	
	protected override void Dispose( bool disposing ) {
		if( disposing ) {
			if(components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent() {
		this.cbField = new System.Windows.Forms.ComboBox();
		this.lblField = new System.Windows.Forms.Label();
		this.cbTable = new System.Windows.Forms.ComboBox();
		this.lblTable = new System.Windows.Forms.Label();
		this.rbAscending = new System.Windows.Forms.RadioButton();
		this.rbDescending = new System.Windows.Forms.RadioButton();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOK = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// cbField
		// 
		this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbField.Location = new System.Drawing.Point(200, 32);
		this.cbField.Name = "cbField";
		this.cbField.Size = new System.Drawing.Size(184, 21);
		this.cbField.TabIndex = 3;
		// 
		// lblField
		// 
		this.lblField.Location = new System.Drawing.Point(200, 8);
		this.lblField.Name = "lblField";
		this.lblField.TabIndex = 2;
		this.lblField.Text = "Field";
		// 
		// cbTable
		// 
		this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbTable.Location = new System.Drawing.Point(8, 32);
		this.cbTable.Name = "cbTable";
		this.cbTable.Size = new System.Drawing.Size(184, 21);
		this.cbTable.TabIndex = 1;
		this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_SelectedIndexChanged);
		// 
		// lblTable
		// 
		this.lblTable.Location = new System.Drawing.Point(8, 8);
		this.lblTable.Name = "lblTable";
		this.lblTable.Size = new System.Drawing.Size(80, 23);
		this.lblTable.TabIndex = 0;
		this.lblTable.Text = "Table";
		// 
		// rbAscending
		// 
		this.rbAscending.Location = new System.Drawing.Point(64, 72);
		this.rbAscending.Name = "rbAscending";
		this.rbAscending.TabIndex = 4;
		this.rbAscending.Text = "Ascending";
		// 
		// rbDescending
		// 
		this.rbDescending.Location = new System.Drawing.Point(224, 72);
		this.rbDescending.Name = "rbDescending";
		this.rbDescending.TabIndex = 5;
		this.rbDescending.Text = "Descending";
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(200, 104);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.TabIndex = 7;
		this.btnCancel.Text = "Cancel";
		// 
		// btnOK
		// 
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Location = new System.Drawing.Point(96, 104);
		this.btnOK.Name = "btnOK";
		this.btnOK.TabIndex = 6;
		this.btnOK.Text = "OK";
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// CDlgOrder
		// 
		this.AcceptButton = this.btnOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(392, 150);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOK);
		this.Controls.Add(this.rbDescending);
		this.Controls.Add(this.rbAscending);
		this.Controls.Add(this.cbField);
		this.Controls.Add(this.lblField);
		this.Controls.Add(this.cbTable);
		this.Controls.Add(this.lblTable);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Name = "CDlgOrder";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Order Properties";
		this.ResumeLayout(false);
	}
    // ====================================================================================
    private void SetFromOrderItem() {

      // A null table selects the first listed table. Changing the selection raises
      // cbTable_SelectedIndexChanged, which fills the fields and picks the first one.
      if (m_OrderItem.Table == null)
        this.cbTable.SelectedIndex = 0; 
      else 
        this.cbTable.SelectedItem = m_OrderItem.Table;
      Debug.Assert(cbTable.SelectedIndex != -1);

      // The fields are filled again here so that the stored field can then be found in the list
      // for the chosen table.
      FillCombo.FillFields(m_metadata,cbTable.SelectedItem.ToString(),cbField);

      if (m_OrderItem.Field == null)
        this.cbField.SelectedIndex = 0; 
      else 
        this.cbField.SelectedItem = m_OrderItem.Field;
      Debug.Assert(cbField.SelectedIndex != -1);

      // If the direction is neither of these values, no radio button is checked.
      if (m_OrderItem.OrderDirection == EOrderDirection.Ascending)
        this.rbAscending.Checked = true;

      if (m_OrderItem.OrderDirection == EOrderDirection.Descending)
        this.rbDescending.Checked = true;

    }
    // ====================================================================================
    private void cbTable_SelectedIndexChanged(object sender, System.EventArgs e) {
      // Each table change replaces the field list and resets the choice to its first field.
      FillCombo.FillFields(m_metadata,cbTable.SelectedItem.ToString(),cbField);
      this.cbField.SelectedIndex = 0;
    }
    // ====================================================================================
    private void btnOK_Click(object sender, System.EventArgs e) {
      m_OrderItem.Table = this.cbTable.Text;
      m_OrderItem.Field = this.cbField.Text;
      // If neither button is checked, the item's direction is left as it was.
      if ( this.rbAscending.Checked)
        m_OrderItem.OrderDirection = EOrderDirection.Ascending;
      if ( this.rbDescending.Checked)
        m_OrderItem.OrderDirection = EOrderDirection.Descending;
    }
    #endregion
  }
}
