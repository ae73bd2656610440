/*
 * Adds resizing to a movable item through eight square handles at its corners and edge midpoints.
 * Mouse down picks the handle under the pointer and blocks the inherited move, so one gesture
 * either moves or resizes. Mouse move then brings the dragged edges to the pointer, optionally
 * snapped to the grid, and recomputes location and size so the opposite edges stay fixed. Mouse up
 * clears the handle and allows moving again.
 */
using LanneZo.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
  [Serializable]
  abstract class CSizeableControl : CMoveableControl
  {
    /// <summary>
    /// The handle being dragged. eNone means no resize is in progress, and OnMouseMove then leaves
    /// the bounds alone.
    /// </summary>
    protected enum eDrag
    {
      eNone,
      eTopLeft,
      eTop,
      eTopRight,
      eRight,
      eBottomRight,
      eBottom,
      eBottomLeft,
      eLeft
    }

    protected eDrag m_eDrag = eDrag.eNone;
    /// <summary>
    /// The offset from the pointer to the dragged edge at mouse down, so the edge does not jump to
    /// the pointer.
    /// </summary>
    protected int m_idx = 0;
    protected int m_idy = 0;

    public CSizeableControl( CSectionControl p, Controls.CControlBase c )
      : base( p, c )
    {
    }

    /// <summary>
    /// Each handle is 5x5 and centred on a pixel of the box. Left and top handles start 2 before
    /// the location; right and bottom handles start 3 before location plus size, which centres them
    /// on the last pixel inside.
    /// </summary>
    protected Rectangle RectTopLeft
    {
      get { return new Rectangle( m_controlBase.ptLocation.X - 2, m_controlBase.ptLocation.Y - 2, 5, 5 ); }
    }

    protected Rectangle RectTop
    {
      get { return new Rectangle( m_controlBase.ptLocation.X + m_controlBase.size.Width / 2 - 2, m_controlBase.ptLocation.Y - 2, 5, 5 ); }
    }

    protected Rectangle RectTopRight
    {
      get { return new Rectangle( m_controlBase.ptLocation.X + m_controlBase.size.Width - 3, m_controlBase.ptLocation.Y - 2, 5, 5 ); }
    }

    protected Rectangle RectRight
    {
      get { return new Rectangle( m_controlBase.ptLocation.X + m_controlBase.size.Width - 3, m_controlBase.ptLocation.Y + m_controlBase.size.Height / 2 - 2, 5, 5 ); }
    }

    protected Rectangle RectBottomRight
    {
      get { return new Rectangle( m_controlBase.ptLocation.X + m_controlBase.size.Width - 3, m_controlBase.ptLocation.Y + m_controlBase.size.Height - 3, 5, 5 ); }
    }

    protected Rectangle RectBottom
    {
      get { return new Rectangle( m_controlBase.ptLocation.X + m_controlBase.size.Width / 2 - 2, m_controlBase.ptLocation.Y + m_controlBase.size.Height - 3, 5, 5 ); }
    }

    protected Rectangle RectBottomLeft
    {
      get { return new Rectangle( m_controlBase.ptLocation.X - 2, m_controlBase.ptLocation.Y + m_controlBase.size.Height - 3, 5, 5 ); }
    }

    protected Rectangle RectLeft
    {
      get { return new Rectangle( m_controlBase.ptLocation.X - 2, m_controlBase.ptLocation.Y + m_controlBase.size.Height / 2 - 2, 5, 5 ); }
    }

    public override void OnPaint( PaintEventArgs pe )
    {
      base.OnPaint( pe );
      CControlBase c = m_controlBase;
      int x = c.ptLocation.X;
      int y = c.ptLocation.Y;
      int w = c.size.Width;
      int h = c.size.Height;
      // The outline uses width and height minus 1 so that it lies on the last pixels inside the
      // box.
      if ( m_bSelected )
      {
        using ( Pen p = new Pen( c.foreColour, 1 ) )
        {
          pe.Graphics.DrawRectangle( p, x, y, w - 1, h - 1 );
        }
        using ( SolidBrush b = new SolidBrush( c.foreColour ) )
        {
          pe.Graphics.FillRectangle( b, RectTopLeft );
          pe.Graphics.FillRectangle( b, RectTop );
          pe.Graphics.FillRectangle( b, RectTopRight );
          pe.Graphics.FillRectangle( b, RectRight );
          pe.Graphics.FillRectangle( b, RectBottomRight );
          pe.Graphics.FillRectangle( b, RectBottom );
          pe.Graphics.FillRectangle( b, RectBottomLeft );
          pe.Graphics.FillRectangle( b, RectLeft );
        }
      }
      else
      {
        // Unselected items get only short black marks along both edges at each of the four
        // corners.
        using ( Pen p = new Pen( Color.Black, 1 ) )
        {
          pe.Graphics.DrawLine( p, x, y, x + 5, y );
          pe.Graphics.DrawLine( p, x + w - 6, y, x + w - 1, y );
          pe.Graphics.DrawLine( p, x + w - 1, y, x + w - 1, y + 5 );
          pe.Graphics.DrawLine( p, x + w - 1, y + h - 6, x + w - 1, y + h - 1 );
          pe.Graphics.DrawLine( p, x + w - 6, y + h - 1, x + w - 1, y + h - 1 );
          pe.Graphics.DrawLine( p, x, y + h - 1, x + 5, y + h - 1 );
          pe.Graphics.DrawLine( p, x, y + h - 6, x, y + h - 1 );
          pe.Graphics.DrawLine( p, x, y, x, y + 5 );
        }
      }
    }

    public override void OnMouseDown( MouseEventArgs e )
    {
      // A press outside the widened hit area returns before the base call, so neither a resize nor
      // a move starts.
      if ( !bHitTest( e.X, e.Y ) ) return;
      Point pt = m_controlBase.ptLocation;
      Size size = m_controlBase.size;
      int x1 = pt.X;
      int y1 = pt.Y;
      int x2 = pt.X + size.Width;
      int y2 = pt.Y + size.Height;
      // The handles are tested without else, so on small items where they overlap the last match
      // wins. A mid-edge handle sets only the offset along its own axis.
      if ( RectTopLeft.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eTopLeft;
        m_idx = e.X - x1;
        m_idy = e.Y - y1;
      }
      if ( RectTop.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eTop;
        m_idy = e.Y - y1;
      }
      if ( RectTopRight.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eTopRight;
        // x2 and y2 are one past the right and bottom edges. A right-edge drag therefore starts
        // with w = x - location, which equals the old width.
        m_idx = e.X - x2;
        m_idy = e.Y - y1;
      }
      if ( RectRight.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eRight;
        m_idx = e.X - x2;
      }
      if ( RectBottomRight.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eBottomRight;
        m_idx = e.X - x2;
        m_idy = e.Y - y2;
      }
      if ( RectBottom.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eBottom;
        m_idy = e.Y - y2;
      }
      if ( RectBottomLeft.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eBottomLeft;
        m_idx = e.X - x1;
        m_idy = e.Y - y2;
      }
      if ( RectLeft.Contains( e.X, e.Y ) )
      {
        m_eDrag = eDrag.eLeft;
        m_idx = e.X - x1;
      }
      // Clearing m_bAllowMove before calling the base stops CMoveableControl from also starting a
      // move when a handle is grabbed.
      if ( m_eDrag != eDrag.eNone )
        m_bAllowMove = false;
      base.OnMouseDown( e );
    }

    public override void OnMouseUp( MouseEventArgs e )
    {
      // The base ends any move first. Allowing moves again here lets the next press on the body
      // move the item.
      base.OnMouseUp( e );
      m_eDrag = eDrag.eNone;
      m_idx = 0;
      m_idy = 0;
      m_bAllowMove = true;
    }

    public override void OnMouseMove( MouseEventArgs e )
    {
      // The base applies an active move. Because a handle press blocks the move, only one of the
      // two acts.
      base.OnMouseMove( e );
      if ( m_eDrag == eDrag.eNone ) return;
      CControlBase c = m_controlBase;
      CGridSettings grid = Grid;
      int x = e.X - m_idx;
      int y = e.Y - m_idy;
      int xLoc = c.ptLocation.X;
      int yLoc = c.ptLocation.Y;
      int w = c.size.Width;
      int h = c.size.Height;
      if ( grid.bUseGrid )
      {
        // With the grid on, the edge coordinate is snapped rather than the size, so snapped edges
        // stay on grid lines.
        switch ( m_eDrag )
        {
          // Top and left drags move the location and change the size by the opposite amount. For
          // location (20,10) and size 40x30, the left handle at x = 15 gives xLoc = 15 and w = 40
          // - 15 + 20 = 45, which keeps the right edge at 60.
          case eDrag.eTopLeft:
            xLoc = grid.ToGridX( x );
            yLoc = grid.ToGridY( y );
            w = c.size.Width - xLoc + c.ptLocation.X;
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eTop:
            yLoc = grid.ToGridY( y );
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eTopRight:
            yLoc = grid.ToGridY( y );
            w = grid.ToGridX( x ) - c.ptLocation.X;
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eRight:
            w = grid.ToGridX( x ) - c.ptLocation.X;
            break;
          // Right and bottom drags keep the location and set the size to the new edge minus the
          // location.
          case eDrag.eBottomRight:
            w = grid.ToGridX( x ) - c.ptLocation.X;
            h = grid.ToGridY( y ) - c.ptLocation.Y;
            break;
          case eDrag.eBottom:
            h = grid.ToGridY( y ) - c.ptLocation.Y;
            break;
          case eDrag.eBottomLeft:
            xLoc = grid.ToGridX( x );
            w = c.size.Width - xLoc + c.ptLocation.X;
            h = grid.ToGridY( y ) - c.ptLocation.Y;
            break;
          case eDrag.eLeft:
            xLoc = grid.ToGridX( x );
            w = c.size.Width - xLoc + c.ptLocation.X;
            break;
        }
      }
      else
      {
        switch ( m_eDrag )
        {
          case eDrag.eTopLeft:
            xLoc = x;
            yLoc = y;
            w = c.size.Width - xLoc + c.ptLocation.X;
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eTop:
            yLoc = y;
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eTopRight:
            yLoc = y;
            w = x - c.ptLocation.X;
            h = c.size.Height - yLoc + c.ptLocation.Y;
            break;
          case eDrag.eRight:
            w = x - c.ptLocation.X;
            break;
          case eDrag.eBottomRight:
            w = x - c.ptLocation.X;
            h = y - c.ptLocation.Y;
            break;
          case eDrag.eBottom:
            h = y - c.ptLocation.Y;
            break;
          case eDrag.eBottomLeft:
            xLoc = x;
            w = c.size.Width - xLoc + c.ptLocation.X;
            h = y - c.ptLocation.Y;
            break;
          case eDrag.eLeft:
            xLoc = x;
            w = c.size.Width - xLoc + c.ptLocation.X;
            break;
        }
      }
      // Size is clamped at zero, and a top or left handle dragged past the opposite edge stops
      // there, so that edge stays where it is.
      if ( w < 0 ) w = 0;
      if ( h < 0 ) h = 0;
      // For the same item, dragging the left handle to x = 70 gives w = -10, which is clamped to
      // 0, and xLoc = min(70, 60) = 60.
      xLoc = Math.Min( xLoc, c.ptLocation.X + c.size.Width );
      yLoc = Math.Min( yLoc, c.ptLocation.Y + c.size.Height );
      // Invalidating before and after the update repaints both the old bounds and the new bounds.
      m_Parent.InvalidateControl( this );
      c.ptLocation = new Point( xLoc, yLoc );
      c.size = new Size( w, h );
      m_Parent.InvalidateControl( this );
    }
  }
}
