/*
 * Defines a line control given by its start point, end point, pen width and dash style. The base
 * box (m_ptLocation, m_size) is not set freely: after every change to the ends or the width,
 * SetLocationSize derives it as the bounding box of the two ends, padded on each side by half the
 * width rounded up. The ptLocation and size overrides turn a change to that box back into moves of
 * the end points. InitFormat passes the ends, width and dash style to rendering.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using LanneZo.Algorithms;

namespace LanneZo.Controls
{
	[Serializable]
	public class CLine : CControlBase, ISerializable {

		private int				m_iWidth;
		private Point			m_ptStart;
		private Point			m_ptEnd;
		private DashStyle		m_dashStyle;

		/// <summary>
		/// Setting the location moves both end points by as much as the padded box moves, so the
		/// line keeps its length and direction.
		/// </summary>
		public override Point ptLocation {
			get { return m_ptLocation; }
			// For example, if the box is at (8,8) with the start at (10,10), setting the location
			// to (18,8) moves the start to (20,10), and the end moves by the same amount.
			set { MoveTo(m_ptStart.X+value.X-m_ptLocation.X, m_ptStart.Y+value.Y-m_ptLocation.Y); }
		}
		/// <summary>
		/// Setting the size moves only the end point, relative to the start point: the padding is
		/// taken off and the line keeps its direction.
		/// </summary>
		public override Size size {
			get { return m_size; }
			set {
				// p is the total padding across both sides. For example, width 3 gives p=4; with
				// the start at (10,10) and the end at (50,10), setting the size to (64,4) gives
				// dx=60 and dy=0, so the end becomes (70,10).
				int p=(m_iWidth+1)/2*2;
				SetSize(m_ptEnd.X<m_ptStart.X ? p-value.Width : value.Width-p, m_ptEnd.Y<m_ptStart.Y ? p-value.Height : value.Height-p);
			}
		}
		public Point ptStart {
			get { return m_ptStart; }
			set { SetStart(value.X, value.Y); }
		}
		public Point ptEnd {
			get { return m_ptEnd; }
			set { SetEnd(value.X, value.Y); }
		}
		public int	iWidth {
			get { return m_iWidth; }
			// A width change resizes the padded box but leaves both end points in place.
			set { m_iWidth=value; SetLocationSize(); }
		}
		public DashStyle dashStyle {
			get { return m_dashStyle; }
			set { m_dashStyle = value; }
		}

		/// <summary>
		/// A new line is a solid horizontal line, one pixel wide.
		/// </summary>
		public CLine(LanneZo.Report.CSection s)
			: base(s)
		{
			m_iWidth=1;
			m_ptStart=new Point(0, 0);
			m_ptEnd=new Point(100, 0);
			m_dashStyle=DashStyle.Solid;
			// With width 1 the padding is 1, so the default line from (0,0) to (100,0) gets its
			// box at (-1,-1) with size (102,2).
			SetLocationSize();
		}

		public CLine(CLine o, LanneZo.Report.CSection s)
			: base(o, s)
		{
			// No SetLocationSize call is needed here, because the base copy constructor has
			// already copied a matching box.
			m_iWidth=o.m_iWidth;
			m_ptStart=o.m_ptStart;
			m_ptEnd=o.m_ptEnd;
			m_dashStyle=o.m_dashStyle;
		}

		/// <summary>
		/// Version 1 streams hold no dash style, so those lines stay solid.
		/// </summary>
		public CLine(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			try
			{
				int version=info.GetInt32("CLineVersion");
				m_iWidth=info.GetInt32("Width");
				m_ptStart=(Point) info.GetValue("Start", typeof(Point));
				m_ptEnd=(Point) info.GetValue("End", typeof(Point));
				// The base constructor restores Location and Size from the stream, so the box is
				// not recomputed here.
				m_dashStyle=version<2 ? DashStyle.Solid : (DashStyle) info.GetValue("DashStyle", typeof(DashStyle));
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		public override bool ValueEquals(CControlBase o) {
			if (!base.ValueEquals(o)) return false;
			CLine l=o as CLine;
			if (m_iWidth!=l.m_iWidth) return false;
			if (m_ptStart!=l.m_ptStart) return false;
			if (m_ptEnd!=l.m_ptEnd) return false;
			if (m_dashStyle!=l.m_dashStyle) return false;
			return true;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context){
			base.GetObjectData(info, context);
			try
			{
				info.AddValue("CLineVersion", 2);
				info.AddValue("Width", m_iWidth);
				info.AddValue("Start", m_ptStart);
				info.AddValue("End", m_ptEnd);
				info.AddValue("DashStyle", m_dashStyle);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// Keeps the offset from the start to the end, so the line keeps its length and direction
		/// while the start moves to (x,y).
		/// </summary>
		public override void	MoveTo(int x, int y) {
			int		dx=m_ptEnd.X-m_ptStart.X;
			int		dy=m_ptEnd.Y-m_ptStart.Y;
			m_ptStart.X=x;
			m_ptEnd.X=x+dx;
			m_ptStart.Y=y;
			m_ptEnd.Y=y+dy;
			SetLocationSize();
		}

		/// <summary>
		/// dx and dy are taken relative to the start, and negative values put the end to the left
		/// of or above the start.
		/// </summary>
		public void	SetSize(int dx, int dy) {
			m_ptEnd.X=m_ptStart.X+dx;
			m_ptEnd.Y=m_ptStart.Y+dy;
			SetLocationSize();
		}
		public void	SetStart(int x, int y) {
			m_ptStart.X=x;
			m_ptStart.Y=y;
			SetLocationSize();
		}
		public void	SetEnd(int x, int y) {
			m_ptEnd.X=x; 
			m_ptEnd.Y=y;
			SetLocationSize();
		}

		/// <summary>
		/// (m_iWidth+1)/2 is half the width rounded up: width 0 gives 0, widths 1 and 2 give 1,
		/// width 3 gives 2.
		/// </summary>
		private void SetLocationSize() {
			m_ptLocation.X=Math.Min(m_ptStart.X, m_ptEnd.X)-(m_iWidth+1)/2;
			m_ptLocation.Y=Math.Min(m_ptStart.Y, m_ptEnd.Y)-(m_iWidth+1)/2;
			m_size.Width=Math.Max(m_ptStart.X, m_ptEnd.X)+(m_iWidth+1)/2-m_ptLocation.X;
			m_size.Height=Math.Max(m_ptStart.Y, m_ptEnd.Y)+(m_iWidth+1)/2-m_ptLocation.Y;
		}

		//--------------------------------
		// Implied events
		//--------------------------------
		
		protected internal override void	InitFormat(CFormatControl format) {
			// The base fills in the box and colours first; the line-specific fields are added
			// after it.
			base.InitFormat(format);
			format.ptLineStart = ptStart;
			format.ptLineEnd = ptEnd;
			format.iLineWidth = m_iWidth;
			format.lineDashStyle = m_dashStyle;
		}
	}
}
