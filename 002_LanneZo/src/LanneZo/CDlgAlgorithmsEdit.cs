/*
 * Edits a report's algorithm source against a working copy, compiles it on demand and writes it
 * back to the caller's object only when OK is accepted. Compile puts the text box contents into
 * the work copy, compiles it and lists each error as "( line, column ) number: text".
 * Double-clicking the error box parses that format to select the matching line of code. The insert
 * buttons open helper dialogs, then pass the current text and caret offset to the work copy's
 * insertion routines. Inserting a variable requires a clean compile first, and it may offer to add
 * a table field to the report's extra fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using LanneZo.Report;
using System.CodeDom.Compiler;

namespace LanneZo
{
	internal class CDlgAlgorithmsEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textCode;
		private System.Windows.Forms.Button buttonCompile;
		private System.Windows.Forms.TextBox textErrors;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonReferences;
		private System.Windows.Forms.Button buttonInsertAlgorithm;
		private System.Windows.Forms.Button buttonInsertVariable;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.HelpProvider HelpProvider = new System.Windows.Forms.HelpProvider();

		/// <summary>
		/// Report whose metadata, C# and VB algorithm sets and extra-field list are consulted when
		/// a variable is inserted.
		/// </summary>
		private CReport m_report = null;
		/// <summary>
		/// Object handed in by the caller; this dialog writes to it only at the end of
		/// buttonOK_Click, through Copy.
		/// </summary>
		private CAlgorithms m_RealAlgorithms = null;
		/// <summary>
		/// Copy that every edit, compile, reference change and insertion works on, so Cancel skips
		/// the write back to the caller's object.
		/// </summary>
		private CAlgorithms m_WorkAlgorithms = null;

		public CDlgAlgorithmsEdit(CReport r, CAlgorithms a)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpProvider.HelpNamespace = Global.gHelpNamespace;
			HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
			HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Dialogs.EditAlgorithm.htm");
			
			m_report = r;
			m_RealAlgorithms = a;
			m_WorkAlgorithms = m_RealAlgorithms.CreateCopy();

			// Setting SelectionLength to 0 after assigning Text leaves no code selected when the
			// dialog opens.
			textCode.Text = m_WorkAlgorithms.sCode;
			textCode.SelectionLength = 0;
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
			this.textCode = new System.Windows.Forms.TextBox();
			this.buttonCompile = new System.Windows.Forms.Button();
			this.textErrors = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonReferences = new System.Windows.Forms.Button();
			this.buttonInsertAlgorithm = new System.Windows.Forms.Button();
			this.buttonInsertVariable = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textCode
			// 
			this.textCode.AcceptsReturn = true;
			this.textCode.AcceptsTab = true;
			this.textCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.textCode.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textCode.HideSelection = false;
			this.textCode.Location = new System.Drawing.Point(8, 8);
			this.textCode.Multiline = true;
			this.textCode.Name = "textCode";
			this.textCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textCode.Size = new System.Drawing.Size(616, 296);
			this.textCode.TabIndex = 0;
			this.textCode.Text = "";
			this.textCode.WordWrap = false;
			// 
			// buttonCompile
			// 
			this.buttonCompile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCompile.Location = new System.Drawing.Point(8, 312);
			this.buttonCompile.Name = "buttonCompile";
			this.buttonCompile.TabIndex = 1;
			this.buttonCompile.Text = "Compile";
			this.buttonCompile.Click += new System.EventHandler(this.buttonCompile_Click);
			// 
			// textErrors
			// 
			this.textErrors.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textErrors.Location = new System.Drawing.Point(8, 344);
			this.textErrors.Multiline = true;
			this.textErrors.Name = "textErrors";
			this.textErrors.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textErrors.Size = new System.Drawing.Size(536, 96);
			this.textErrors.TabIndex = 2;
			this.textErrors.Text = "";
			this.textErrors.WordWrap = false;
			this.textErrors.DoubleClick += new System.EventHandler(this.textErrors_DoubleClick);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(552, 360);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(552, 400);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonReferences
			// 
			this.buttonReferences.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonReferences.Location = new System.Drawing.Point(96, 312);
			this.buttonReferences.Name = "buttonReferences";
			this.buttonReferences.Size = new System.Drawing.Size(88, 23);
			this.buttonReferences.TabIndex = 4;
			this.buttonReferences.Text = "References...";
			this.buttonReferences.Click += new System.EventHandler(this.buttonReferences_Click);
			// 
			// buttonInsertAlgorithm
			// 
			this.buttonInsertAlgorithm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonInsertAlgorithm.Location = new System.Drawing.Point(200, 312);
			this.buttonInsertAlgorithm.Name = "buttonInsertAlgorithm";
			this.buttonInsertAlgorithm.Size = new System.Drawing.Size(104, 23);
			this.buttonInsertAlgorithm.TabIndex = 4;
			this.buttonInsertAlgorithm.Text = "Insert Algorithm...";
			this.buttonInsertAlgorithm.Click += new System.EventHandler(this.buttonInsertAlgorithm_Click);
			// 
			// buttonInsertVariable
			// 
			this.buttonInsertVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonInsertVariable.Location = new System.Drawing.Point(320, 312);
			this.buttonInsertVariable.Name = "buttonInsertVariable";
			this.buttonInsertVariable.Size = new System.Drawing.Size(104, 23);
			this.buttonInsertVariable.TabIndex = 4;
			this.buttonInsertVariable.Text = "Insert Variable...";
			this.buttonInsertVariable.Click += new System.EventHandler(this.buttonInsertVariable_Click);
			// 
			// CDlgAlgorithmsEdit
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(632, 446);
			this.Controls.Add(this.buttonReferences);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textErrors);
			this.Controls.Add(this.textCode);
			this.Controls.Add(this.buttonCompile);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonInsertAlgorithm);
			this.Controls.Add(this.buttonInsertVariable);
			this.Name = "CDlgAlgorithmsEdit";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Algorithms";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonCompile_Click(object sender, System.EventArgs e)
		{
			Compile();
		}

		/// <summary>
		/// Returns true when DoCompile yields a null or empty error collection, and shows either
		/// the error list or a success line in textErrors. Each error line starts with "( line,
		/// column ) " and ends with "\r\n", which textErrors_DoubleClick depends on; changing this
		/// layout breaks that navigation.
		/// </summary>
		private bool Compile()
		{
			CompilerErrorCollection erc = DoCompile();

			string sText = "";
			if (erc != null && erc.Count > 0)
			{
				foreach (CompilerError er in erc)
				{
					sText += "( " + er.Line + ", " + er.Column + " ) ";
					sText += er.ErrorNumber + ": ";
					sText += er.ErrorText + "\r\n";
				}
			}
			else
				sText = "Compiled successfully";
			textErrors.Text = sText;

			return erc == null || erc.Count == 0;
		}

		private CompilerErrorCollection DoCompile()
		{
			// Storing the box text before compiling means that a compile followed by OK carries
			// the latest text into the caller's object through Copy.
			m_WorkAlgorithms.sCode = textCode.Text;
			return m_WorkAlgorithms.CompileCore();
		}

		private void buttonReferences_Click(object sender, System.EventArgs e)
		{
			// References are edited on the work copy, so they too reach the caller only through
			// the OK path.
			CDlgAlgorithmReferences dlg = new CDlgAlgorithmReferences(m_WorkAlgorithms);
			dlg.ShowDialog();
		}

		/// <summary>
		/// Kind chosen in CDlgAlgorithmsInsertAlgorithm and switched on in
		/// buttonInsertAlgorithm_Click; Data and the two Format kinds ask for more details first,
		/// while the three On... kinds insert directly.
		/// </summary>
		public enum EInsertAlgorithm
		{
			Data,
			FormatSection,
			FormatControl,
			OnSetConnection,
			OnBeginPrint,
			OnEndPrint,
		}
		
		private void buttonInsertAlgorithm_Click(object sender, System.EventArgs e)
		{
			CDlgAlgorithmsInsertAlgorithm dlgInsertAlgorithm = new CDlgAlgorithmsInsertAlgorithm();
			// Cancelling the kind dialog, or any follow-up dialog, leaves the code unchanged.
			if (dlgInsertAlgorithm.ShowDialog() != DialogResult.OK)
				return;

			switch (dlgInsertAlgorithm.eInsertAlgorithm)
			{
				case EInsertAlgorithm.Data:
				{
					CDlgAlgorithmsInsertAlgorithmData dlg = new CDlgAlgorithmsInsertAlgorithmData();
					if (dlg.ShowDialog() != DialogResult.OK)
						return;

					// The text goes to the insertion routine by ref; after Text is replaced, the
					// caret is put back at the old offset iPos rather than moved past whatever was
					// inserted.
					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmData(ref sCode, iPos, dlg.sReturnType, dlg.sAlgorithmName);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				case EInsertAlgorithm.FormatSection:
				{
					CDlgAlgorithmsInsertAlgorithmFormat dlg = new CDlgAlgorithmsInsertAlgorithmFormat("FormatSectionAlgorithm");
					if (dlg.ShowDialog() != DialogResult.OK)
						return;

					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmFormatSection(ref sCode, iPos, dlg.sAlgorithmName);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				case EInsertAlgorithm.FormatControl:
				{
					CDlgAlgorithmsInsertAlgorithmFormat dlg = new CDlgAlgorithmsInsertAlgorithmFormat("FormatControlAlgorithm");
					if (dlg.ShowDialog() != DialogResult.OK)
						return;

					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmFormatControl(ref sCode, iPos, dlg.sAlgorithmName);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				// These event-handler kinds need no further input and go straight to the insertion
				// routine at the caret.
				case EInsertAlgorithm.OnSetConnection:
				{
					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmOnSetConnection(ref sCode, iPos);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				case EInsertAlgorithm.OnBeginPrint:
				{
					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmOnBeginPrint(ref sCode, iPos);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				case EInsertAlgorithm.OnEndPrint:
				{
					string sCode = textCode.Text;
					int iPos = textCode.SelectionStart;
					m_WorkAlgorithms.InsertAlgorithmOnEndPrint(ref sCode, iPos);
					textCode.Text = sCode;
					textCode.SelectionStart = iPos;
					textCode.SelectionLength = 0;
					textCode.ScrollToCaret();
					textCode.Focus();
					break;
				}
				default:
				{
					// Reached only if the kind dialog returns a value not handled above.
					Debug.Assert(false);
					break;
				}
			}
		}

		private void buttonInsertVariable_Click(object sender, System.EventArgs e)
		{
			// A failed compile stops here with an error box, so the variable dialog and the
			// lookups below always get a work copy compiled from the current text.
			if (!Compile())
            {
				MessageBox.Show("Failed to compile algorithms", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
			else
			{
				CInsertVariable insert = new CInsertVariable();
				CDlgAlgorithmsInsertVariable dlgInsertVariable = new CDlgAlgorithmsInsertVariable(m_report, m_WorkAlgorithms, insert);
				if (dlgInsertVariable.ShowDialog() != DialogResult.OK)
					return;

				string sCode = textCode.Text;
				int iPos = textCode.SelectionStart;

				string sVariableName = insert.sVariableName;
				eAggregate eAggregateType = insert.eAggregate;
				int iLevel = insert.iLevel;

				string sAlias = null;
				string sType = null;

				// Algorithm results act as pseudo tables and have their own alias and return type.
				// A real column's alias is table plus field, e.g. "Orders" and "Id" give
				// "OrdersId". The algorithms being edited are read from the work copy, which holds
				// the code just compiled.
				if (insert.sTable == m_WorkAlgorithms.Table)
				{
					sAlias = m_WorkAlgorithms.sAlias(insert.sField);
					sType = m_WorkAlgorithms.GetReturnType(insert.sField).Name;
				}
				else if (insert.sTable == CCSharpAlgorithms.sTable)
				{
					sAlias = m_report.CSharpAlgorithms.sAlias(insert.sField);
					sType = m_report.CSharpAlgorithms.GetReturnType(insert.sField).Name;
				}
				else if (insert.sTable == CVBasicAlgorithms.sTable)
				{
					sAlias = m_report.VBasicAlgorithms.sAlias(insert.sField);
					sType = m_report.VBasicAlgorithms.GetReturnType(insert.sField).Name;
				}
				else
				{
					sAlias = insert.sTable + insert.sField;
					// For a plain table column the type comes from the report metadata and the
					// alias is the bare concatenation, with no separator.
					sType = m_report.metadata.GetTypeOfColumn(insert.sTable, insert.sField).Name;
				}

				// eData inserts a plain data variable; eAggregate also passes the chosen aggregate
				// kind and level.
				switch (insert.eInsertVariable)
				{
					case eInsertVariable.eData:
					{
						m_WorkAlgorithms.InsertVariableData(ref sCode, iPos, sType, sVariableName, sAlias);
						break;
					}
					case eInsertVariable.eAggregate:
					{
						m_WorkAlgorithms.InsertVariableAggregate(ref sCode, iPos, sType, sVariableName, sAlias, eAggregateType, iLevel);
						break;
					}
					default:
					{
						Debug.Assert(false);
						break;
					}
				}

				// Same caret handling as the algorithm inserts: the caret returns to the offset it
				// had before the insert.
				textCode.Text = sCode;
				textCode.SelectionStart = iPos;
				textCode.SelectionLength = 0;
				textCode.ScrollToCaret();
				textCode.Focus();

				// A record-count aggregate and fields from the C# or VB algorithm tables are never
				// offered as extra fields. Other fields are offered only when TableFieldIsIncluded
				// reports them absent, and they are added only on Yes.
				if (insert.eInsertVariable == eInsertVariable.eAggregate && insert.eAggregate == eAggregate.eCountRecords)
				{
					// don't add field to extra field list
				}
				else if (insert.sTable == CCSharpAlgorithms.sTable || insert.sTable == CVBasicAlgorithms.sTable)
				{
					// do nothing for algorithm
				}
				else if (m_report.TableFieldIsIncluded(insert.sTable, insert.sField) == false)
				{
					string sWarning = "This field is not included in the recordset.\n\nDo you want to add it to the extra fields list ?";

					if (MessageBox.Show(sWarning, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
						m_report.ExtraFields.Add(new LanneZo.Report.CExtraField(insert.sTable, insert.sField));
				}
			}
		}

		/// <summary>
		/// Turns a double-click on an error line into a selection of that code line. It returns
		/// early when the caret is at or past the end (for example, an empty box), when no comma
		/// follows (as in "Compiled successfully") or when the text before the comma is not an
		/// integer.
		/// </summary>
		private void textErrors_DoubleClick(object sender, System.EventArgs e)
		{
			int iPos = textErrors.SelectionStart;
			if (iPos >= textErrors.Text.Length)
				return;

			// Walks back to the '\n' that ends the previous error line, or to offset 0 on the
			// first line.
			while (textErrors.Text[iPos] != '\n' && iPos > 0)
				iPos--;
			// The first line has no preceding '\n', so only "( " is skipped. For example, "( 12, 5
			// ) CS1002: ..." yields "12".
			if (iPos == 0)
				iPos = 2;
			else 
				iPos += 3; // '\n' and '( '
			
			int iPosEnd = iPos;
			// Scans forward to the comma that separates line from column; reaching the end of the
			// text means the line has no such prefix.
			while (iPosEnd < textErrors.Text.Length && textErrors.Text[iPosEnd] != ',')
				iPosEnd++;
			if (iPosEnd >= textErrors.Text.Length)
				return;
			
			string sLine = textErrors.Text.Substring(iPos, iPosEnd - iPos);
			int iLine;
			if (!int.TryParse(sLine, out iLine))
				return;

			SelectLine(this.textCode, iLine);
		}

		/// <summary>
		/// Selects 1-based line iLine by skipping iLine-1 newlines. For "ab\r\ncd" with iLine 2,
		/// iStart becomes 4 and iLength 2, selecting "cd". With CRLF text the trailing '\r' of a
		/// line is included in the selection. A line past the end gives an empty selection at the
		/// end of the text, and iLine of 1 or less selects the first line.
		/// </summary>
		private void SelectLine(TextBox tb, int iLine)
		{
			int iStart = 0;

			for (int iLoop = 1; iLoop < iLine; iLoop++)
				while (iStart < tb.Text.Length && tb.Text[iStart++] != '\n')
				{}

			int iLength = 0;
			while (iStart + iLength < tb.Text.Length && tb.Text[iStart + iLength] != '\n')
				iLength++;

			tb.SelectionStart = iStart;
			tb.SelectionLength = iLength;
			tb.ScrollToCaret();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (!Compile())
			{
				// No is the default button, so pressing Enter keeps the editor open.
				DialogResult dlgRes = MessageBox.Show("Failed to compile algorithms.\n\nDo you still want to close the editor ?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (dlgRes != DialogResult.Yes)
				{
					// OK's DialogResult would close the form; resetting it to None cancels that
					// close.
					this.DialogResult = DialogResult.None;
					return;
				}
			}

			// Reached after a clean compile, or after the user chose to close anyway, so code that
			// fails to compile can also be copied back.
			m_RealAlgorithms.Copy(m_WorkAlgorithms);
		}
	}
}
