using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanneZo;
using LanneZo.Controls;
using LanneZo.Metadata;
using LanneZo.Report;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The design view as the designer drives it: a CReportControl on a form in its Design state,
	/// its Insert, Edit and Properties calls, and mouse events on the CDesignControl inside it.
	/// Sections of a report without groups: 0 report header, 1 page header, 2 details, 3 page
	/// footer, 4 report footer.
	/// </summary>
	public class DesignViewTests : IDisposable
	{
		private Form m_form = new Form();
		private CReportControl m_rc = new CReportControl();
		private CReport m_report;

		public DesignViewTests()
		{
			Licence.Grant();
			CMetadata metadata = new CMetadata();
			metadata.AddTable(new TableInfo { Name = "Orders" });
			metadata.AddColumn(new ColumnInfo { TableName = "Orders", ColumnName = "Total" });
			m_report = new CReport("", metadata);
			m_report.sectionDetail.iHeight = 200;

			m_form.Size = new Size(800, 700);
			m_rc.Dock = DockStyle.Fill;
			m_form.Controls.Add(m_rc);
			m_form.Show();
			m_rc.ViewState = CReportControl.EState.Design;
			m_rc.SetReport(m_report);
		}

		public void Dispose()
		{
			m_form.Dispose();
		}

		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		private CDesignControl Design
		{
			get { return Field<CDesignControl>(m_rc, "m_control"); }
		}

		private CSectionControl Section(int i)
		{
			return Field<SectionControlCollection>(Design, "SectionControls")[i];
		}

		/// <summary>
		/// Sends a mouse event to the design control at a point given relative to section i.
		/// </summary>
		private void Mouse(string sEvent, int i, int x, int y)
		{
			Point p = Section(i).Location;
			typeof(Control).GetMethod(sEvent, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Design, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X + x, p.Y + y, 0) });
		}

		private void Click(int i, int x, int y)
		{
			Mouse("OnMouseDown", i, x, y);
			Mouse("OnMouseUp", i, x, y);
		}

		private void Drag(int i, Point from, Point to)
		{
			Mouse("OnMouseDown", i, from.X, from.Y);
			Mouse("OnMouseMove", i, to.X, to.Y);
			Mouse("OnMouseUp", i, to.X, to.Y);
		}

		/// <summary>
		/// Answers the next modal dialog of type T within a minute: fills it, then presses the
		/// button (Cancel if filling fails, so the test goes on to fail on its asserts).
		/// </summary>
		private static void Answer<T>(Action<T> fill, string sButton = "btnOK") where T : Form
		{
			Timer t = new Timer { Interval = 50 };
			int iTicks = 0;
			t.Tick += (s, e) =>
			{
				T f = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (++iTicks == 1200)
					t.Dispose();
				if (f == null || !f.Visible)
					return;
				t.Dispose();
				try
				{
					fill(f);
					Field<Button>(f, sButton).PerformClick();
				}
				catch
				{
					f.DialogResult = DialogResult.Cancel;
				}
			};
			t.Start();
		}

		private CLabel AddLabel(CSection s, string sText, int y)
		{
			CLabel l = new CLabel(s);
			l.sText = sText;
			l.MoveTo(0, y);
			s.Controls.Add(l);
			m_rc.RefreshView();
			return l;
		}

		[Fact]
		public void InsertPutsEachKindInTheFocusedSectionWithTheDialogsValues()
		{
			Click(2, 5, 5);
			Answer<CDlgLine>(d => Field<NumericUpDown>(d, "udLineWidth").Value = 3);
			m_rc.InsertLine();
			Answer<CDlgLabel>(d => Field<TextBox>(d, "tbText").Text = "Total:");
			m_rc.InsertLabel();
			Answer<CDlgData>(d => Field<ComboBox>(d, "cbField").SelectedItem = "Total");
			m_rc.InsertData();
			Answer<CDlgAggregate>(d => Field<ComboBox>(d, "comboAggregate").SelectedIndex = 5);
			m_rc.InsertAggregate();
			Answer<CDlgAlgorithm>(d => Field<TextBox>(d, "textBoxFormat").Text = "0.00");
			m_rc.InsertAlgorithm();

			ControlBaseCollection c = m_report.sectionDetail.Controls;
			Assert.Equal(5, c.Count);
			Assert.Equal(3, ((CLine)c[0]).iWidth);
			Assert.Equal("Total:", ((CLabel)c[1]).sText);
			Assert.Equal("Orders.Total", ((CData)c[2]).sTable + "." + ((CData)c[2]).sField);
			Assert.Equal(eAggregate.eSum, ((CAggregate)c[3]).eAggregate);
			Assert.Equal("0.00", ((CAlgorithm)c[4]).sFormat);
			Assert.Empty(m_report.spReport.sectionHeader.Controls);
			// The last one inserted is the selection.
			Assert.True(m_rc.ControlPropertiesIsAvailable);
		}

		[Fact]
		public void CancelledInsertAddsNothing()
		{
			Answer<CDlgLine>(d => Field<NumericUpDown>(d, "udLineWidth").Value = 3, "btnCancel");
			m_rc.InsertLine();
			Assert.Empty(m_report.spReport.sectionHeader.Controls);
		}

		[Fact]
		public void SqlViewShowsAnInsertedDataField()
		{
			Answer<CDlgData>(d => Field<ComboBox>(d, "cbField").SelectedItem = "Total");
			m_rc.InsertData();
			m_rc.ViewState = CReportControl.EState.Sql;
			string sql = Field<TextBox>(Field<Control>(m_rc, "m_control"), "tbSql").Text;
			Assert.Contains("Orders", sql);
			Assert.Contains("Total", sql);
		}

		/// <summary>
		/// The grid (8 by 8) snaps the new location and the dragged corner.
		/// </summary>
		[Fact]
		public void DragMovesTheControlAndItsHandleResizesIt()
		{
			CLabel l = AddLabel(m_report.sectionDetail, "A", 0);
			Drag(2, new Point(50, 10), new Point(66, 18));
			Assert.Equal(new Point(16, 8), l.ptLocation);
			Drag(2, new Point(115, 27), new Point(139, 35));
			Assert.Equal(new Rectangle(16, 8, 128, 32), new Rectangle(l.ptLocation, l.size));
		}

		[Fact]
		public void CutFromOneSectionPastesIntoAnother()
		{
			AddLabel(m_report.sectionDetail, "A", 0);
			Click(2, 50, 10);
			m_rc.Cut();
			Assert.Empty(m_report.sectionDetail.Controls);
			Assert.True(m_rc.PasteIsAvailable);

			Click(0, 5, 5);
			m_rc.Paste();
			m_rc.Paste();
			ControlBaseCollection c = m_report.spReport.sectionHeader.Controls;
			Assert.Equal(2, c.Count);
			Assert.Equal("A", ((CLabel)c[0]).sText);
			Assert.Same(m_report.spReport.sectionHeader, c[0].section);
			// Each paste is a copy of its own.
			Assert.NotSame(c[0], c[1]);
		}

		[Fact]
		public void DeleteRemovesTheSelectedControl()
		{
			AddLabel(m_report.sectionDetail, "A", 0);
			CLabel b = AddLabel(m_report.sectionDetail, "B", 40);
			Click(2, 50, 10);
			m_rc.Delete();
			Assert.Equal(new CControlBase[] { b }, m_report.sectionDetail.Controls.Cast<CControlBase>());
			Assert.False(m_rc.DeleteIsAvailable);
		}

		[Fact]
		public void BringToFrontAndSendToBackChangeTheOrder()
		{
			CLabel a = AddLabel(m_report.sectionDetail, "A", 0);
			CLabel b = AddLabel(m_report.sectionDetail, "B", 40);
			Click(2, 50, 10);
			m_rc.BringSelectedToFront();
			Assert.Equal(new CControlBase[] { b, a }, m_report.sectionDetail.Controls.Cast<CControlBase>());
			m_rc.SendSelectedToBack();
			Assert.Equal(new CControlBase[] { a, b }, m_report.sectionDetail.Controls.Cast<CControlBase>());
		}

		/// <summary>
		/// Each section fills its own colour below its bar, and a control paints over it at its
		/// place in the section.
		/// </summary>
		[Fact]
		public void PaintDrawsSectionsAndTheirControls()
		{
			m_report.sectionDetail.backColour = Color.Yellow;
			m_report.sectionDetail.grid.bShowGrid = false;
			CLabel l = AddLabel(m_report.sectionDetail, "A", 16);
			l.bPrintBackground = true;
			l.backColour = Color.Blue;
			Point p = Section(2).Location;
			using (Bitmap b = new Bitmap(Design.Width, Design.Height))
			{
				Design.DrawToBitmap(b, new Rectangle(Point.Empty, b.Size));
				Assert.Equal(Color.Yellow.ToArgb(), b.GetPixel(p.X + 150, p.Y + 5).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(p.X + 50, p.Y + 16 + 5).ToArgb());
				Assert.NotEqual(Color.Yellow.ToArgb(), b.GetPixel(p.X + 150, p.Y - 5).ToArgb());
			}
		}

		/// <summary>
		/// A double click on a control opens its dialog, elsewhere in the section the section's.
		/// </summary>
		[Fact]
		public void DoubleClickOpensTheControlsOrTheSectionsProperties()
		{
			CLine l = new CLine(m_report.sectionDetail);
			l.MoveTo(0, 8);
			m_report.sectionDetail.Controls.Add(l);
			m_rc.RefreshView();
			Cursor.Position = Design.PointToScreen(new Point(Section(2).Location.X + 50, Section(2).Location.Y + 8));
			Mouse("OnMouseDown", 2, 50, 8);
			Answer<CDlgLine>(d => Field<NumericUpDown>(d, "udLineWidth").Value = 4);
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Design, new object[] { EventArgs.Empty });
			Assert.Equal(4, l.iWidth);

			Mouse("OnMouseDown", 2, 300, 100);
			Answer<CDlgSection>(d => Field<NumericUpDown>(d, "udHeight").Value = 150);
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Design, new object[] { EventArgs.Empty });
			Assert.Equal(150, m_report.sectionDetail.iHeight);
		}

		/// <summary>
		/// The next section moves down by the height gained.
		/// </summary>
		[Fact]
		public void SectionPropertiesChangeTheSectionsHeight()
		{
			Click(2, 5, 5);
			Answer<CDlgSection>(d => Field<NumericUpDown>(d, "udHeight").Value = 120);
			m_rc.ShowSectionProperties();
			Assert.Equal(120, m_report.sectionDetail.iHeight);
			Assert.Equal(Section(2).Location.Y + 120 + 22, Section(3).Location.Y);
		}
	}
}
