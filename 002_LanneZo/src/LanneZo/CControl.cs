/*
 * Draws and hit-tests one item on a section surface. Each instance wraps a CControlBase model
 * (location, size, colours, format algorithm) and a CSectionControl parent that supplies the grid.
 * The virtual mouse handlers do nothing here; subclasses add dragging, and a double click calls
 * ShowProperties. Only the model is serialized, so after deserialization the parent is null and
 * the selection is false. Parent must be set again before Grid is read.
 */
using LanneZo.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanneZo
{
  [Serializable]
  abstract class CControl
  {
    [NonSerialized] protected CSectionControl m_Parent = null;
    protected CControlBase m_controlBase = null;
    [NonSerialized] protected bool m_bSelected = false;

    public CSectionControl Parent
    {
      get { return m_Parent; }
      set { m_Parent = value; }
    }

    public CControlBase controlBase
    {
      get { return m_controlBase; }
    }

    public bool bSelected
    {
      get { return m_bSelected; }
      set { m_bSelected = value; }
    }

    public CGridSettings Grid
    {
      get { return m_Parent.section.grid; }
    }

    public CControl( CSectionControl p, CControlBase c )
    {
      m_Parent = p;
      m_controlBase = c;
    }

    public Rectangle ScreenRectangle
    {
      get { return new Rectangle( m_controlBase.ptLocation, m_controlBase.size ); }
    }

    /// <summary>
    /// Inclusive bounds test widened by 2 pixels on every side. For example, location (10,10) with
    /// size 20x5 accepts x from 8 to 32 and y from 8 to 17.
    /// </summary>
    public virtual bool bHitTest( int x, int y )
    {
      if ( x < m_controlBase.ptLocation.X - 2 ) return false;
      if ( y < m_controlBase.ptLocation.Y - 2 ) return false;
      if ( x > m_controlBase.ptLocation.X + m_controlBase.size.Width + 2 ) return false;
      if ( y > m_controlBase.ptLocation.Y + m_controlBase.size.Height + 2 ) return false;
      return true;
    }

    public virtual void OnPaint( PaintEventArgs pe )
    {
      // The background is filled only when the model asks for it; otherwise nothing is drawn here.
      if ( m_controlBase.bPrintBackground )
      {
        Rectangle r = ScreenRectangle;
        using ( SolidBrush b = new SolidBrush( m_controlBase.backColour ) )
        {
          pe.Graphics.FillRectangle( b, r );
        }
      }
    }

    public virtual void OnMouseDown( MouseEventArgs e )
    {
    }

    public virtual void OnMouseHover( EventArgs e )
    {
    }

    public virtual void OnMouseUp( MouseEventArgs e )
    {
    }

    public virtual void OnMouseMove( MouseEventArgs e )
    {
    }

    public virtual void OnDoubleClick( MouseEventArgs e )
    {
      ShowProperties();
    }

    public virtual void ShowProperties()
    {
    }

    public virtual string sToolTip
    {
      get { return ""; }
    }

    /// <summary>
    /// Returns a tooltip suffix with a leading space that names the language's algorithm set and
    /// the format algorithm. It is empty when no format algorithm is set.
    /// </summary>
    public string sAlgorithm
    {
      get
      {
        if ( m_controlBase.sFormatAlgorithm == "" ) return "";
        CAlgorithms a = null;
        if ( m_controlBase.eFormatLanguage == eLanguage.eCSharp ) a = m_controlBase.section.report.CSharpAlgorithms;
        if ( m_controlBase.eFormatLanguage == eLanguage.eVBasic ) a = m_controlBase.section.report.VBasicAlgorithms;
        // A language other than the two handled has no algorithm set: debug builds stop on the
        // assert, and release builds get an empty suffix.
        if ( a == null )
        {
          System.Diagnostics.Debug.Assert( false );
          return "";
        }
        return " (" + a.Language + ":" + m_controlBase.sFormatAlgorithm + ")";
      }
    }
  }
}
