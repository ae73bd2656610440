using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// Edits the assemblies the algorithms are compiled against. The list is written back to the
	/// algorithms only when OK is pressed, so Cancel keeps the old references.
	/// </summary>
	internal class CDlgAlgorithmReferences : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listReferences;
		private System.Windows.Forms.TextBox textReference;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		private CAlgorithms m_algorithms = null;

		public CDlgAlgorithmReferences(CAlgorithms a)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// F1 on the dialog opens the named topic in the help file given by
			// Global.gHelpNamespace.
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.AlgorithmReferences.htm");

			m_algorithms = a;
			// The dialog works on its own copy of the list; the algorithms change only in
			// buttonOK_Click.
			foreach (string s in m_algorithms.scReferencedAssemblies)
				listReferences.Items.Add(s);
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
			this.listReferences = new System.Windows.Forms.ListBox();
			this.textReference = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listReferences
			// 
			this.listReferences.Location = new System.Drawing.Point(8, 8);
			this.listReferences.Name = "listReferences";
			this.listReferences.Size = new System.Drawing.Size(296, 160);
			this.listReferences.TabIndex = 0;
			// 
			// textReference
			// 
			this.textReference.Location = new System.Drawing.Point(8, 176);
			this.textReference.Name = "textReference";
			this.textReference.Size = new System.Drawing.Size(296, 20);
			this.textReference.TabIndex = 1;
			this.textReference.Text = "";
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(312, 176);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(312, 8);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.TabIndex = 3;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(312, 48);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.TabIndex = 4;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(124, 216);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(212, 216);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// CDlgAlgorithmReferences
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(394, 256);
			this.Controls.Add(this.listReferences);
			this.Controls.Add(this.textReference);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlgAlgorithmReferences";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "References";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adds the assembly typed by name, e.g. "System.Xml.dll", which the compiler finds in the
		/// framework's folder.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			// Blank input is ignored; duplicates are not checked, so the same name can be added
			// twice.
			if (textReference.Text.Trim() == "")
				return;
			listReferences.Items.Add(textReference.Text.Trim());
			textReference.Text = "";
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Assemblies (*.dll)|*.dll|All files (*.*)|*.*";
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// Only a file directly in the program's folder is shortened; one in a subfolder keeps
			// its full path.
			string s = dlg.FileName;
			// A file in the program's folder is kept as ".\name", which ResolveAssemblyPath
			// turns back into a full path wherever the program is installed.
			if (Path.GetDirectoryName(s) == Application.StartupPath)
				s = Path.Combine(".", Path.GetFileName(s));
			listReferences.Items.Add(s);
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			// -1 means nothing is selected, so Remove then does nothing.
			if (listReferences.SelectedIndex == -1)
				return;
			listReferences.Items.RemoveAt(listReferences.SelectedIndex);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Clearing first, then adding in list order, leaves the algorithms with exactly the
			// dialog's list, removals included.
			m_algorithms.ClearAssemblyReferences();
			foreach (string s in listReferences.Items)
				m_algorithms.AddAssemblyReference(s);
		}
	}
}
