using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
	/// <summary>
	/// Picks or types the .NET format string for a value of the given type. The caller sets
	/// sFormat before ShowDialog and reads it after OK; CFormatedNumber.Format passes it to the
	/// value's ToString.
	/// </summary>
	internal class CDlgFormat : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboFormat;
		private System.Windows.Forms.Label labelFormat;
		private System.Windows.Forms.TextBox textSample;
		private System.Windows.Forms.Label labelSample;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		public string sFormat = "";

		/// <summary>
		/// A value of the type, shown formatted with the current text; null for types that take
		/// no format string.
		/// </summary>
		private IFormattable m_oSample = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

		public CDlgFormat(Type t)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.Format.htm");

			// A null type (unknown column or algorithm) is offered no formats.
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte: case TypeCode.Byte:
				case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64:
					m_oSample = (IFormattable)Convert.ChangeType(123, t);
					comboFormat.Items.AddRange(new object[] {"N0", "D6", "X", "#,##0", "0000"});
					break;
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					m_oSample = (IFormattable)Convert.ChangeType(1234.5678, t);
					comboFormat.Items.AddRange(new object[] {"N2", "F2", "C", "P", "E", "#,##0.00", "0.00"});
					break;
				case TypeCode.DateTime:
					m_oSample = DateTime.Now;
					comboFormat.Items.AddRange(new object[] {"d", "D", "t", "T", "g", "G", "dd/MM/yyyy", "yyyy-MM-dd", "HH:mm"});
					break;
				default:
					if (t == typeof(Guid))
					{
						m_oSample = Guid.NewGuid();
						comboFormat.Items.AddRange(new object[] {"D", "N", "B", "P"});
					}
					break;
			}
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
			this.comboFormat = new System.Windows.Forms.ComboBox();
			this.labelFormat = new System.Windows.Forms.Label();
			this.textSample = new System.Windows.Forms.TextBox();
			this.labelSample = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// comboFormat
			// 
			this.comboFormat.Location = new System.Drawing.Point(16, 40);
			this.comboFormat.Name = "comboFormat";
			this.comboFormat.Size = new System.Drawing.Size(184, 21);
			this.comboFormat.TabIndex = 1;
			this.comboFormat.TextChanged += new System.EventHandler(this.comboFormat_TextChanged);
			// 
			// labelFormat
			// 
			this.labelFormat.Location = new System.Drawing.Point(16, 16);
			this.labelFormat.Name = "labelFormat";
			this.labelFormat.TabIndex = 0;
			this.labelFormat.Text = "Format";
			// 
			// textSample
			// 
			this.textSample.Location = new System.Drawing.Point(208, 40);
			this.textSample.Name = "textSample";
			this.textSample.ReadOnly = true;
			this.textSample.Size = new System.Drawing.Size(184, 20);
			this.textSample.TabIndex = 3;
			this.textSample.Text = "";
			// 
			// labelSample
			// 
			this.labelSample.Location = new System.Drawing.Point(208, 16);
			this.labelSample.Name = "labelSample";
			this.labelSample.TabIndex = 2;
			this.labelSample.Text = "Sample";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(219, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(115, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// CDlgFormat
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 120);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.textSample);
			this.Controls.Add(this.labelSample);
			this.Controls.Add(this.comboFormat);
			this.Controls.Add(this.labelFormat);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "CDlgFormat";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Format";
			this.Load += new System.EventHandler(this.CDlgFormat_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void CDlgFormat_Load(object sender, System.EventArgs e)
		{
			// The caller sets sFormat after the constructor, so it is shown only now.
			comboFormat.Text = sFormat;
		}

		private void comboFormat_TextChanged(object sender, System.EventArgs e)
		{
			if (m_oSample == null)
				return;
			// A format the type rejects shows the plain value, as CFormatedNumber.Format prints it.
			try
			{
				textSample.Text = m_oSample.ToString(comboFormat.Text, null);
			}
			catch (FormatException)
			{
				textSample.Text = m_oSample.ToString();
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			sFormat = comboFormat.Text;
		}
	}
}
