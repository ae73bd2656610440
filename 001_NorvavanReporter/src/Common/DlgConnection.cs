using System;
using System.Windows.Forms;

/// <summary>
/// Asks for a connection string and whether to interrogate the database with it. Shared source of
/// both programs, in the global namespace so that both FormMains find it without a using.
/// </summary>
internal class DlgConnection : System.Windows.Forms.Form
{
	private System.Windows.Forms.Label LabelConnection;
	private System.Windows.Forms.TextBox TextBoxConnection;
	private System.Windows.Forms.CheckBox CheckBoxInterrogate;
	private System.Windows.Forms.Button ButtonOK;
	private System.Windows.Forms.Button ButtonCancel;

	public DlgConnection()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The text as it stands in the box, neither trimmed nor checked, so an empty box gives an
	/// empty string.
	/// </summary>
	public string Connection
	{
		get { return TextBoxConnection.Text; }
		set { TextBoxConnection.Text = value; }
	}

	/// <summary>
	/// Setting it before ShowDialog chooses the box's first state.
	/// </summary>
	public bool Interrogate
	{
		get { return CheckBoxInterrogate.Checked; }
		set { CheckBoxInterrogate.Checked = value; }
	}

	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.LabelConnection = new System.Windows.Forms.Label();
		this.TextBoxConnection = new System.Windows.Forms.TextBox();
		this.CheckBoxInterrogate = new System.Windows.Forms.CheckBox();
		this.ButtonOK = new System.Windows.Forms.Button();
		this.ButtonCancel = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// LabelConnection
		// 
		this.LabelConnection.Location = new System.Drawing.Point(8, 8);
		this.LabelConnection.Name = "LabelConnection";
		this.LabelConnection.Size = new System.Drawing.Size(384, 16);
		this.LabelConnection.TabIndex = 0;
		this.LabelConnection.Text = "Connection string :";
		// 
		// TextBoxConnection
		// 
		this.TextBoxConnection.Location = new System.Drawing.Point(8, 24);
		this.TextBoxConnection.Multiline = true;
		this.TextBoxConnection.Name = "TextBoxConnection";
		this.TextBoxConnection.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.TextBoxConnection.Size = new System.Drawing.Size(384, 88);
		this.TextBoxConnection.TabIndex = 1;
		this.TextBoxConnection.Text = "";
		// 
		// CheckBoxInterrogate
		// 
		this.CheckBoxInterrogate.Location = new System.Drawing.Point(8, 120);
		this.CheckBoxInterrogate.Name = "CheckBoxInterrogate";
		this.CheckBoxInterrogate.Size = new System.Drawing.Size(200, 24);
		this.CheckBoxInterrogate.TabIndex = 2;
		this.CheckBoxInterrogate.Text = "Interrogate database";
		// 
		// ButtonOK
		// 
		this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.ButtonOK.Location = new System.Drawing.Point(232, 152);
		this.ButtonOK.Name = "ButtonOK";
		this.ButtonOK.TabIndex = 3;
		this.ButtonOK.Text = "OK";
		// 
		// ButtonCancel
		// 
		this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.ButtonCancel.Location = new System.Drawing.Point(316, 152);
		this.ButtonCancel.Name = "ButtonCancel";
		this.ButtonCancel.TabIndex = 4;
		this.ButtonCancel.Text = "Cancel";
		// 
		// DlgConnection
		// 
		this.AcceptButton = this.ButtonOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.ButtonCancel;
		this.ClientSize = new System.Drawing.Size(400, 184);
		this.Controls.Add(this.LabelConnection);
		this.Controls.Add(this.TextBoxConnection);
		this.Controls.Add(this.CheckBoxInterrogate);
		this.Controls.Add(this.ButtonOK);
		this.Controls.Add(this.ButtonCancel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DlgConnection";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Database Connection";
		this.ResumeLayout(false);

	}
	#endregion
}
