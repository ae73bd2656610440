/*
 * Edits a straight line: each endpoint gets a square handle, dragging a handle moves that
 * endpoint, and dragging the body moves the whole line. Mouse down picks the drag mode and records
 * the grab offset. Mouse move applies it with clamping and grid snapping, and mouse up ends it.
 */
using LanneZo.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
  [Serializable]
  class CLineControl : CControl
  {
    /// <summary>
    /// Drag modes. A mouse down sets at most one of them, and mouse up clears all of them.
    /// </summary>
    protected bool m_bMoveStart = false;
    protected bool m_bMoveEnd = false;
    protected bool m_bMoving = false;
    protected int m_idx = 0;
    protected int m_idy = 0;

    public CLine line
    {
      get { return m_controlBase as CLine; }
    }

    public CLineControl( CSectionControl p, CLine l )
      : base( p, l )
    {
    }

    public Rectangle rStart
    {
      get
      {
        // The handle's half-size grows with pen width. Width 3 gives n = 3, a 7x7 square centred
        // on the point; width 1 gives a 5x5 square.
        int n = ( line.iWidth + 1 ) / 2 + 1;
        return new Rectangle( line.ptStart.X - n, line.ptStart.Y - n, 2 * n + 1, 2 * n + 1 );
      }
    }

    public Rectangle rEnd
    {
      get
      {
        int n = ( line.iWidth + 1 ) / 2 + 1;
        return new Rectangle( line.ptEnd.X - n, line.ptEnd.Y - n, 2 * n + 1, 2 * n + 1 );
      }
    }

    public override bool bHitTest( int x, int y )
    {
      // The base box test rejects distant points first. A point that passes is measured by its
      // perpendicular distance to the infinite line through both ends.
      if ( !base.bHitTest( x, y ) ) return false;
      double xStart = line.ptStart.X;
      double yStart = line.ptStart.Y;
      double xEnd = line.ptEnd.X;
      double yEnd = line.ptEnd.Y;
      // Use cross product to get the distance between the point and the line
      double d = Math.Abs( ( yEnd - yStart ) * ( x - xStart ) - ( xEnd - xStart ) * ( y - yStart ) );
      double len = Math.Sqrt( ( xEnd - xStart ) * ( xEnd - xStart ) + ( yEnd - yStart ) * ( yEnd - yStart ) );
      // A zero-length line would divide by zero, so any point inside its box counts as a hit.
      if ( len == 0 ) return true;
      d = d / len;
      // The tolerance is the integer half-width plus 2. For width 3 that is 3, so on (0,0)-(10,0)
      // the point (5,3) gives d = 30 / 10 = 3 and hits.
      return d <= line.iWidth / 2 + 2;
    }

    public override void OnPaint( PaintEventArgs e )
    {
      Pen p = new Pen( line.foreColour, line.iWidth );
      p.DashStyle = line.dashStyle;
      using ( p )
      {
        e.Graphics.DrawLine( p, line.ptStart, line.ptEnd );
      }
      if ( m_bSelected )
      {
        SolidBrush b = new SolidBrush( line.foreColour );
        using ( b )
        {
          e.Graphics.FillRectangle( b, rStart );
          e.Graphics.FillRectangle( b, rEnd );
        }
      }
    }

    public override void OnMouseDown( MouseEventArgs e )
    {
      // Handles are tried before the body, and the start handle before the end handle, so where
      // they overlap the start point wins. A body drag keeps its offset from the start point.
      if ( rStart.Contains( e.X, e.Y ) )
      {
        m_bMoveStart = true;
        m_idx = e.X - line.ptStart.X;
        m_idy = e.Y - line.ptStart.Y;
      }
      else if ( rEnd.Contains( e.X, e.Y ) )
      {
        m_bMoveEnd = true;
        m_idx = e.X - line.ptEnd.X;
        m_idy = e.Y - line.ptEnd.Y;
      }
      else if ( bHitTest( e.X, e.Y ) )
      {
        m_bMoving = true;
        m_idx = e.X - line.ptStart.X;
        m_idy = e.Y - line.ptStart.Y;
      }
    }

    public override void OnMouseUp( MouseEventArgs e )
    {
      m_bMoveStart = false;
      m_bMoveEnd = false;
      m_bMoving = false;
      m_idx = 0;
      m_idy = 0;
    }

    public override void OnMouseMove( MouseEventArgs e )
    {
      // The mouse position minus the grab offset is where the grabbed endpoint should go, or the
      // start point for a body drag.
      int x = e.X - m_idx;
      if ( x < 0 ) x = 0;
      int y = e.Y - m_idy;
      if ( y < 0 ) y = 0;
      if ( Grid.bUseGrid )
      {
        x = Grid.ToGridX( x );
        y = Grid.ToGridY( y );
      }
      // Invalidating both before and after the change repaints the old area and the new area.
      if ( m_bMoveStart || m_bMoveEnd || m_bMoving ) m_Parent.InvalidateControl( this );
      if ( m_bMoveStart ) line.SetStart( x, y );
      if ( m_bMoveEnd ) line.SetEnd( x, y );
      if ( m_bMoving ) line.MoveTo( x, y );
      if ( m_bMoveStart || m_bMoveEnd || m_bMoving ) m_Parent.InvalidateControl( this );
    }

    public override void ShowProperties()
    {
      CDlgLine dlg = new CDlgLine( line.section.report, line );
      dlg.ShowDialog();
    }

    public override string sToolTip
    {
      get
      {
        if ( m_controlBase.sFormatAlgorithm == "" ) return "Line";
        return "Line:" + sAlgorithm;
      }
    }
  }
}
