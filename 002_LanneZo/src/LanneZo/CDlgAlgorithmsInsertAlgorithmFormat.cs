using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// Names a new format section or format control algorithm. The editor writes the method after
	/// OK; the name starts as the one the editor passes in.
	/// </summary>
	internal class CDlgAlgorithmsInsertAlgorithmFormat : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelAlgorithmName;
		private System.Windows.Forms.TextBox textAlgorithmName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		public string sAlgorithmName = "";

		/// <summary>
		/// s is the proposed name, shown in the box at start.
		/// </summary>
		public CDlgAlgorithmsInsertAlgorithmFormat(string s)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.InsertAlgorithm.htm");
			// Keeping the passed name here means Cancel hands it back unchanged, while OK replaces
			// it with the edited text.
			sAlgorithmName = s;
			textAlgorithmName.Text = sAlgorithmName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.labelAlgorithmName = new System.Windows.Forms.Label();
			this.textAlgorithmName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelAlgorithmName
			// 
			this.labelAlgorithmName.Location = new System.Drawing.Point(16, 16);
			this.labelAlgorithmName.Name = "labelAlgorithmName";
			this.labelAlgorithmName.TabIndex = 0;
			this.labelAlgorithmName.Text = "Algorithm name";
			// 
			// textAlgorithmName
			// 
			this.textAlgorithmName.Location = new System.Drawing.Point(16, 40);
			this.textAlgorithmName.Name = "textAlgorithmName";
			this.textAlgorithmName.Size = new System.Drawing.Size(192, 20);
			this.textAlgorithmName.TabIndex = 1;
			this.textAlgorithmName.Text = "";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(28, 80);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(124, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// CDlgAlgorithmsInsertAlgorithmFormat
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(226, 120);
			this.Controls.Add(this.labelAlgorithmName);
			this.Controls.Add(this.textAlgorithmName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgAlgorithmsInsertAlgorithmFormat";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Insert Format Algorithm";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Taken as typed, even when empty; the dialog does not check the name.
			sAlgorithmName = textAlgorithmName.Text;
		}
	}
}
