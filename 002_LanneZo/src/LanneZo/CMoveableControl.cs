/*
 * Lets an item be dragged by its body. Mouse down inside the hit area records where in the item it
 * was grabbed, mouse move places the item so that point follows the mouse, and mouse up ends the
 * drag. Clearing m_bAllowMove vetoes a drag; CSizeableControl does this while a resize handle is
 * held.
 */
using System;
using System.Windows.Forms;

namespace LanneZo
{
  [Serializable]
  abstract class CMoveableControl : CControl
  {
    protected bool m_bAllowMove = true;
    protected bool m_bMoving = false;
    protected int m_iMoveOffsetX = 0;
    protected int m_iMoveOffsetY = 0;

    public CMoveableControl( CSectionControl p, Controls.CControlBase c )
      : base( p, c )
    {
    }

    public override void OnMouseDown( MouseEventArgs e )
    {
      base.OnMouseDown( e );
      if ( !m_bAllowMove )
        return;
      if ( !bHitTest( e.X, e.Y ) )
        return;
      m_bMoving = true;
      m_iMoveOffsetX = e.X - m_controlBase.ptLocation.X;
      m_iMoveOffsetY = e.Y - m_controlBase.ptLocation.Y;
    }

    public override void OnMouseUp( MouseEventArgs e )
    {
      base.OnMouseUp( e );
      if ( !m_bMoving )
        return;
      m_bMoving = false;
      m_iMoveOffsetX = 0;
      m_iMoveOffsetY = 0;
    }

    public override void OnMouseMove( MouseEventArgs e )
    {
      base.OnMouseMove( e );
      if ( !m_bMoving )
        return;
      // dx and dy cancel out to x = e.X - offset. For example, an item at (20,10) grabbed at
      // (25,15) and then moved to (40,30) lands at (35,25).
      int dx = e.X - m_controlBase.ptLocation.X - m_iMoveOffsetX;
      int dy = e.Y - m_controlBase.ptLocation.Y - m_iMoveOffsetY;
      int x = m_controlBase.ptLocation.X + dx;
      if ( x < 0 ) x = 0;
      int y = m_controlBase.ptLocation.Y + dy;
      if ( y < 0 ) y = 0;
      if ( Grid.bUseGrid )
      {
        x = Grid.ToGridX( x );
        y = Grid.ToGridY( y );
      }
      m_Parent.InvalidateControl( this );
      m_controlBase.MoveTo( x, y );
      m_Parent.InvalidateControl( this );
    }
  }
}
