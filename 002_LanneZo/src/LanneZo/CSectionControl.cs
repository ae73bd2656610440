using System;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Report;

namespace LanneZo
{
	// SKELETON (issue 5 replaces it): members that CDesignControl and the placed controls call.
	internal class CSectionControl
	{
		public CSectionControl( CDesignControl parent, CSection section ) { this.section = section; }
		public CSection section;
		public Point Location;
		public Size Size { get { return new Size( section.report.iWidth, Height ); } }
		public int Height { get { return 0; } set { } }
		public bool Focused;
		public ContextMenu ContextMenu = null;
		public bool ChildControlIsSelected { get { return false; } }
		public void OnPaintBackground( PaintEventArgs e ) { throw new NotImplementedException(); }
		public void OnPaint( PaintEventArgs e ) { throw new NotImplementedException(); }
		public void OnKeyDown( KeyEventArgs e ) { throw new NotImplementedException(); }
		public void OnMouseDown( MouseEventArgs e ) { throw new NotImplementedException(); }
		public void OnMouseMove( MouseEventArgs e ) { throw new NotImplementedException(); }
		public void OnMouseUp( MouseEventArgs e ) { throw new NotImplementedException(); }
		public void OnMouseHover( EventArgs e ) { throw new NotImplementedException(); }
		public void OnDoubleClick( EventArgs e ) { throw new NotImplementedException(); }
		public void Cut() { throw new NotImplementedException(); }
		public void Copy() { throw new NotImplementedException(); }
		public void Paste() { throw new NotImplementedException(); }
		public void Delete() { throw new NotImplementedException(); }
		public void NewLine() { throw new NotImplementedException(); }
		public void NewLabel() { throw new NotImplementedException(); }
		public void NewData() { throw new NotImplementedException(); }
		public void NewAggregate() { throw new NotImplementedException(); }
		public void NewAlgorithm() { throw new NotImplementedException(); }
		public void BringSelectedToFront() { throw new NotImplementedException(); }
		public void SendSelectedToBack() { throw new NotImplementedException(); }
		public void ShowSectionProperties() { throw new NotImplementedException(); }
		public void ShowControlProperties() { throw new NotImplementedException(); }
		public void InvalidateControl( CControl c ) { throw new NotImplementedException(); }
	}
}
