/*
 * A modal editor for a multi-line string: the constructor copies the caller's string into the
 * field and the text box, and the OK click copies the box back. ShowDialog returns only after that
 * handler has run, so the caller can read the field once the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// Edits the free text of a where item or of one of its sides. The text comes back in text,
	/// which changes only on OK.
	/// </summary>
	internal class CDlgEditText : System.Windows.Forms.Form
	{
		/// <summary>
		/// The box is multi-line and accepts Return, and the form sets no AcceptButton, so Enter
		/// adds a line break rather than pressing OK.
		/// </summary>
		private System.Windows.Forms.TextBox textText;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public string text = "";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgEditText(string s)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			// With the namespace and navigator set above, F1 on the dialog opens this page.
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.EditText.htm");

			text = s;
			textText.Text = text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.textText = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textText
			// 
			this.textText.AcceptsReturn = true;
			this.textText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textText.Location = new System.Drawing.Point(8, 8);
			this.textText.Multiline = true;
			this.textText.Name = "textText";
			this.textText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textText.Size = new System.Drawing.Size(392, 160);
			this.textText.TabIndex = 0;
			this.textText.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(224, 176);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(320, 176);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// CDlgEditText
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 208);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.textText);
			this.MinimizeBox = false;
			this.Name = "CDlgEditText";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Text";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Cancel and Escape skip this handler, so the field keeps the constructor's string.
			text = textText.Text;
		}
	}
}
