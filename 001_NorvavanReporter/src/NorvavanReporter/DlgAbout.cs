using System;
using System.Windows.Forms;

namespace NorvavanReporter
{
	/// <summary>
	/// Shows the product, its version and the home link.
	/// </summary>
	public class DlgAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LabelProduct;
		private System.Windows.Forms.LinkLabel LinkLabelHome;
		private System.Windows.Forms.Button ButtonOK;

		public DlgAbout()
		{
			InitializeComponent();

			// Both texts come from Global at run time, which is why the designer leaves these
			// labels empty.
			LabelProduct.Text = "NorvavanReporter v" + Global.Version;
			LinkLabelHome.Text = Global.HomeLinkText;
		}

		private void LinkLabelHome_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(Global.HomeLinkURL);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.LabelProduct = new System.Windows.Forms.Label();
			this.LinkLabelHome = new System.Windows.Forms.LinkLabel();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelProduct
			// 
			this.LabelProduct.Location = new System.Drawing.Point(8, 8);
			this.LabelProduct.Name = "LabelProduct";
			this.LabelProduct.Size = new System.Drawing.Size(264, 16);
			this.LabelProduct.TabIndex = 0;
			// 
			// LinkLabelHome
			// 
			this.LinkLabelHome.Location = new System.Drawing.Point(8, 32);
			this.LinkLabelHome.Name = "LinkLabelHome";
			this.LinkLabelHome.Size = new System.Drawing.Size(264, 16);
			this.LinkLabelHome.TabIndex = 1;
			this.LinkLabelHome.TabStop = true;
			this.LinkLabelHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelHome_LinkClicked);
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(196, 56);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 2;
			this.ButtonOK.Text = "OK";
			// 
			// DlgAbout
			// 
			this.AcceptButton = this.ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.ButtonOK;
			this.ClientSize = new System.Drawing.Size(280, 88);
			this.Controls.Add(this.LabelProduct);
			this.Controls.Add(this.LinkLabelHome);
			this.Controls.Add(this.ButtonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About NorvavanReporter";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
