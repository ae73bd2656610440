/*
 * Hosts the designer view of a report: it stacks one CSectionControl per report section from top
 * to bottom, draws a 22-pixel title bar above each section and an "End" bar after the last, and
 * scrolls and zooms the whole stack with ScaleX, ScaleY and two scroll bars. Points are shifted by
 * ScrollPosition and then scaled when drawing, and mouse input goes the reverse way back to report
 * coordinates. Dragging the bar below a section resizes that section. Keys, menu commands and
 * property dialogs go to the focused section. SetFromReport rebuilds the stack, and LayoutSections
 * and SetScrollLimits must run again after any height change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LanneZo.Report;

namespace LanneZo
{
  internal class CDesignControl : System.Windows.Forms.UserControl
  {
    #region Design attributes and constructor.

    private System.Windows.Forms.HScrollBar HScrollBar;
    private System.Windows.Forms.VScrollBar VScrollBar;
    private System.Windows.Forms.Panel Panel;

    private System.ComponentModel.Container components = null ;
    private System.Windows.Forms.HelpProvider HelpProvider = new HelpProvider();

    /// <summary>
    /// Zoom factors applied to all drawing and divided out of mouse coordinates; SetScrollLimits
    /// overwrites both while FitToPage is set.
    /// </summary>
    public float ScaleX = 1.0f;
    public float ScaleY = 1.0f;
    public bool FitToPage = false;

    private CReport m_report = null;
    private SectionControlCollection SectionControls = new SectionControlCollection();
    /// <summary>
    /// Height of all sections and bars including the End bar, set by
    /// LayoutSectionsNoSetScrollLimits; the background fill skips the area above it.
    /// </summary>
    private int m_iMaxY = 0;
    private bool m_bDragging = false;
    /// <summary>
    /// Index of the section being resized by a bar drag, or -1; only meaningful while m_bDragging
    /// is true.
    /// </summary>
    private int m_iDragSection = -1;
    /// <summary>
    /// Distance from the dragged section's bottom edge to the pointer at press time, so the edge
    /// keeps that offset while moving.
    /// </summary>
    private int m_iDragY = 0;
    private int m_iDragAutoScrollPositionY = 0;

    public CDesignControl(CReport r)
    {
      // Must precede SetFromReport, which reaches SetScrollLimits and reads the scroll bars
      // created here.
      InitializeComponent();

      HelpProvider.HelpNamespace = Global.gHelpNamespace;
      HelpProvider.SetHelpNavigator(this, Global.gHelpNavigator);
      HelpProvider.SetHelpKeyword(this, "NorvavanReporter.Views.Design.htm");

      m_report = r;

      SetFromReport();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
        components.Dispose();

      base.Dispose( disposing );
    }

    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.HScrollBar = new System.Windows.Forms.HScrollBar();
            this.VScrollBar = new System.Windows.Forms.VScrollBar();
            this.Panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // HScrollBar
            //
            this.HScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.HScrollBar.Location = new System.Drawing.Point(0, 304);
            this.HScrollBar.Name = "HScrollBar";
            this.HScrollBar.Size = new System.Drawing.Size(424, 17);
            this.HScrollBar.TabIndex = 0;
            this.HScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.HScrollBar_Scroll);
            //
            // VScrollBar
            //
            this.VScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.VScrollBar.Location = new System.Drawing.Point(423, 0);
            this.VScrollBar.Name = "VScrollBar";
            this.VScrollBar.Size = new System.Drawing.Size(17, 303);
            this.VScrollBar.TabIndex = 1;
            this.VScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.VScrollBar_Scroll);
            //
            // Panel
            //
            this.Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Panel.Location = new System.Drawing.Point(424, 304);
            this.Panel.Name = "Panel";
            this.Panel.Size = new System.Drawing.Size(16, 16);
            this.Panel.TabIndex = 2;
            //
            // CDesignControl
            //
            this.Controls.Add(this.Panel);
            this.Controls.Add(this.VScrollBar);
            this.Controls.Add(this.HScrollBar);
            this.Name = "CDesignControl";
            this.Size = new System.Drawing.Size(440, 320);
            this.ResumeLayout(false);

    }
    #endregion

    public void InvalidateSection(CSectionControl c)
    {
      // Converts a section's rectangle from report coordinates to client pixels: shift by scroll,
      // widen by 2 on every side, then scale. Example at scale 1 and scroll (0,-10): a section at
      // (0,22) sized 400x50 gives (-2,10,404,54).
      Rectangle r = new Rectangle( c.Location, c.Size );
      r.Offset(ScrollPosition);
      r.X = (int)((r.X - 2)*ScaleX);
      r.Width = (int)((r.Width + 4)*ScaleX);
      r.Y = (int)((r.Y - 2)*ScaleY);
      r.Height = (int)((r.Height + 4)*ScaleY);
      Invalidate(r);
    }
    public void InvalidateSection(CSectionControl c, Rectangle r)
    {
      // The rectangle is relative to the section, so it is first moved by the section's location,
      // then treated like the whole-section overload.
      r.Offset(c.Location);
      r.Offset(ScrollPosition);
      r.X = (int)((r.X - 2)*ScaleX);
      r.Width = (int)((r.Width + 4)*ScaleX);
      r.Y = (int)((r.Y - 2)*ScaleY);
      r.Height = (int)((r.Height + 4)*ScaleY);
      Invalidate(r);
    }

    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
      // Scale then Translate prepends, so a point is shifted by the scroll position first and
      // scaled second, matching InvalidateSection.
      System.Drawing.Drawing2D.Matrix save = e.Graphics.Transform;
      System.Drawing.Drawing2D.Matrix t = save.Clone();

      t.Scale( ScaleX, ScaleY );
      t.Translate( ScrollPosition.X, ScrollPosition.Y );
      e.Graphics.Transform = t;

      Region saveClip = e.Graphics.Clip;
      Region newClip = saveClip.Clone();
      // Only the area outside the report's width and section stack is filled with BackColor; each
      // section paints the background inside it.
      newClip.Exclude( new Rectangle( 0, 0, m_report.iWidth, m_iMaxY - 1 ) );
      e.Graphics.Clip = newClip;

      SolidBrush br = new SolidBrush(BackColor);
      using(br)
      {
        e.Graphics.FillRegion(br, newClip);
      }

      e.Graphics.Clip = saveClip;
      newClip.Dispose();
      saveClip.Dispose();

      foreach( CSectionControl c in SectionControls )
        c.OnPaintBackground( e );

      e.Graphics.Transform = save;
      t.Dispose();
    }
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      base.OnPaint( e );

      System.Drawing.Drawing2D.Matrix save = e.Graphics.Transform;
      System.Drawing.Drawing2D.Matrix t = save.Clone();

      t.Scale( ScaleX, ScaleY );
      t.Translate( ScrollPosition.X, ScrollPosition.Y );
      e.Graphics.Transform = t;

      // Running top of the current bar; it advances by the bar plus section height, the same
      // spacing LayoutSectionsNoSetScrollLimits uses.
      int y = 0;
      foreach( CSectionControl c in SectionControls )
      {
        string s = c.section.DisplayText;
        if( c.Focused )
          s += " +";

        DrawButton( e.Graphics, 0, y, s, c.Focused );

      	Region saveClip = e.Graphics.Clip;
      	Region newClip = saveClip.Clone();
	      // Clips the section's painting to its own rectangle widened one pixel upward, so it
	      // cannot draw over other bars or sections.
	      Rectangle r = new Rectangle( c.Location, c.Size );
      	r.Y = r.Y - 1;
      	r.Height = r.Height + 1;
        newClip.Intersect( r );
        e.Graphics.Clip = newClip;
        
        c.OnPaint( e );

        e.Graphics.Clip = saveClip;
	      newClip.Dispose();
	      saveClip.Dispose();

        y += 22 + c.Height;
      }

      DrawButton( e.Graphics, 0, y, "End", false );

      e.Graphics.Transform = save;
      t.Dispose();
    }
    protected void DrawButton(Graphics g, int x, int y, string text, bool bFocused )
    {
      // Bar spans the report width and is 21 high; with its 1-pixel border it fills the 22 pixels
      // reserved above each section.
      Rectangle r = new Rectangle( x, y, m_report.iWidth, 21 );

      if( !bFocused )
        using( SolidBrush b = new SolidBrush( SystemColors.Control ) )
          g.FillRectangle( b, r );
      else
        g.FillRectangle( Brushes.AliceBlue, r );

      using( Pen p = new Pen( ForeColor, 1 ) )
        g.DrawRectangle( p, r );

      // Text is inset 2 pixels inside the border.
      r.Inflate(-2,-2);

      // Font is converted to CFont so it can be made bold for the focused section's bar.
      using( SolidBrush b = new SolidBrush( ForeColor ) )
      using( CFont f = (CFont)Font )
      {
        if( bFocused )
          f.Bold = true;
        g.DrawString( text, f, b, r );
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown (e);

      CReportControl control = Parent as CReportControl;
      if( control == null )
        System.Diagnostics.Debug.Assert( false );
      else
      {
        // The parent sees the key first, then every focused section gets it; with no
        // CReportControl parent nothing is forwarded.
        control.OnKeyDownFromChild( e );

        foreach( CSectionControl c in SectionControls )
          if( c.Focused )
            c.OnKeyDown( e );
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged (e);
      SetScrollLimits();
    }
    public void SetScrollLimits()
    {
      if( m_report == null )
        return;

      if( FitToPage )
      {
        // Fit-to-page zoom, kept at 0.5 or more and equal on both axes. Example: width 440, iWidth
        // 600 gives 440/669, about 0.66.
        float sx = (float)Size.Width/(m_report.iWidth+69);
        if( sx < 0.5 ) sx = (float)0.5;
        ScaleX = sx;
        ScaleY = sx;
      }

      // Horizontal range is the report width plus 69 minus the visible width in report units.
      // Example at scale 1: 600 - 440 + 69 = 229; under fit-to-page it comes out 0.
      int max = m_report.iWidth - (int)(Size.Width/ScaleX) + 69;
      if( max < 0 ) max = 0;
      // Value is lowered before Maximum so it never lies outside the new range.
      if( HScrollBar.Value > max )
        HScrollBar.Value = max;
      HScrollBar.Maximum = max;

      // Vertical range is the sum of bars and sections plus 9; the visible height is not
      // subtracted.
      int may = 0;
      foreach( CSectionControl c in SectionControls )
        may += 22 + c.Height;
      may += 9;
      if( VScrollBar.Value > may )
        VScrollBar.Value = may;
      VScrollBar.Maximum = may;

      Invalidate( true );
    }

    private void HScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
    {
      Invalidate();
    }
    private void VScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
    {
      Invalidate();
    }
    public Point ScrollPosition
    {
      get
      {
        // Negated scroll values: adding gives view coordinates, subtracting turns view coordinates
        // back into report coordinates. Example: HScrollBar.Value 30 and view x 10 give report x
        // 40.
        return new Point(  - HScrollBar.Value, - VScrollBar.Value );
      }
    }

    private int iFocusedSection
    {
      get
      {
        // Returns the first focused section's index, or -1 if none is focused.
        for( int i=0; i<SectionControls.Count; i++ )
          if( SectionControls[i].Focused )
            return i;
        return -1;
      }
    }
    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      // Keeps an existing section focus; otherwise focuses the first section.
      if( iFocusedSection >= 0 )
        return;
      if( SectionControls.Count > 0 )
        SetFocus( 0 );
    }
    private void SetFocus(int index)
    {
      for( int i=0; i<SectionControls.Count; i++ )
      {
        bool b = i == index;
        // Leaves every section focused except the one at index; assigns only where the value
        // changes.
        if( SectionControls[i].Focused != b )
          SectionControls[i].Focused = b;
      }

      Invalidate();
    }

	protected override void OnMouseDown(MouseEventArgs e)
	{
      base.OnMouseDown (e);

      // Undo the zoom; the later subtraction of ScrollPosition turns these into report
      // coordinates.
      int x = (int)(e.X/ScaleX);
      int y = (int)(e.Y/ScaleY);

		  // A press on a bar or on a body focuses that section.
		  int s = GetSectionIncludingBars(x - ScrollPosition.X, y - ScrollPosition.Y);
      if( s >= 0 )
        SetFocus( s );

      if( e.Button == MouseButtons.Left )
      {
        // Bar i sits above section i, so the section being resized is the one above the bar: bar 0
        // gives -1 (no drag), and the End bar resizes the last section.
        m_iDragSection = GetSectionBarsOnly( x - ScrollPosition.X, y - ScrollPosition.Y ) - 1;
        if( m_iDragSection >= 0 )
        {
          m_bDragging = true;

          CSectionControl c = SectionControls[m_iDragSection];
                   
          int height = c.Location.Y + c.Size.Height;
          int bottom = y - ScrollPosition.Y;
          // Example: a section at y 22 with height 50 ends at 72, so a press at report y 80 stores
          // 8.
          m_iDragY = bottom - height;

          // The scroll position is fixed at press time; the drag uses it for every move until
          // release.
          m_iDragAutoScrollPositionY = ScrollPosition.Y;
        }
      }
      else
      {
        // Other buttons give the control the focused section's context menu.
        foreach( CSectionControl control in SectionControls )
          if( control.Focused )
            ContextMenu = control.ContextMenu;
      }

      // Children get zoom-corrected coordinates that are not shifted by scroll or section
      // location.
      s = GetSectionExcludingBars(x - ScrollPosition.X, y - ScrollPosition.Y);
      if( s >= 0 && s < SectionControls.Count )
        SectionControls[s].OnMouseDown( new MouseEventArgs( e.Button, e.Clicks, x, y, e.Delta ) );
	}

    protected override void OnMouseHover(EventArgs e)
    {
      base.OnMouseHover (e);

      Point p = PointToClient(MousePosition);

      int x = (int)(p.X/ScaleX);
      int y = (int)(p.Y/ScaleY);

      int s = GetSectionExcludingBars(x - ScrollPosition.X, y - ScrollPosition.Y);
      if( s >= 0 && s < SectionControls.Count )
        SectionControls[s].OnMouseHover( e );
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove (e);
      
      int x = (int)(e.X/ScaleX);
      int y = (int)(e.Y/ScaleY);

      if( m_bDragging )
      {
        CSectionControl c = SectionControls[m_iDragSection];
        CSection s = c.section;
        
        // Pointer in report coordinates using the scroll position stored at press time.
        int offset = y - m_iDragAutoScrollPositionY;
        int height = c.Location.Y + c.Size.Height;
        int bottom = offset - m_iDragY;
        int delta = bottom - height;

        // New height moves the bottom edge to the pointer minus the grab offset. Continuing the
        // example: pointer at 100 gives bottom 92, delta 20, height 70.
        int controlHeight = c.Height + delta;

        if( controlHeight < 0 )
          controlHeight = 0;

        // Clamped at zero first, then snapped to the section's grid if that grid is enabled.
        if( s.grid.bUseGrid )
          controlHeight = s.grid.ToGridY( controlHeight );

        c.Height = controlHeight;

        // Both the control and the report's section model get the new height.
        s.iHeight = controlHeight;

        // Scroll limits are left alone during the drag and updated once on mouse up.
        LayoutSectionsNoSetScrollLimits();
        Invalidate();
      }

      // Moves go to every section, not only the one under the pointer.
      MouseEventArgs toChildren = new MouseEventArgs( e.Button, e.Clicks, x, y, e.Delta );
      foreach( CSectionControl c in SectionControls )
        c.OnMouseMove( toChildren );
    }

	protected override void OnMouseUp(MouseEventArgs e)
	{
      base.OnMouseUp (e);

      int x = (int)(e.X/ScaleX);
      int y = (int)(e.Y/ScaleY);

      // The drag may have changed the total height, so the scroll range is recomputed before drag
      // state is cleared.
      if( m_bDragging )
        SetScrollLimits();

      m_bDragging = false;
      m_iDragSection = -1;
      m_iDragY = 0;
      m_iDragAutoScrollPositionY = 0;

      MouseEventArgs toChildren = new MouseEventArgs( e.Button, e.Clicks, x, y, e.Delta );
      foreach( CSectionControl c in SectionControls )
        c.OnMouseUp( toChildren );
	}

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick (e);

      Point p = PointToClient(MousePosition);

      int x = (int)(p.X/ScaleX);
      int y = (int)(p.Y/ScaleY);

      // A double click outside every section and its bar, such as right of the report or on the
      // End bar, opens the report dialog instead.
      int s = GetSectionIncludingBars(x - ScrollPosition.X, y - ScrollPosition.Y);
      if( s >= 0 )
        SectionControls[s].OnDoubleClick(e);
      else
        ShowReportProperties();
    }

    #region Mouse utilities.
    /// <summary>
    /// Each section owns its bar plus its body. Example with heights 50 and 30: y below 72 gives 0,
    /// 72 to 123 gives 1, anything lower gives -1; negative y gives 0.
    /// </summary>
    protected int GetSectionIncludingBars(int x, int y)
    {
      if( x > m_report.iWidth )
        return -1;
      int v = 0;
      int index = 0;
      foreach( CSectionControl c in SectionControls )
      {
        v += c.Height + 22;
        if( y < v )
          return index;
        index++;
      }
      return -1;
    }
    /// <summary>
    /// Same bands as GetSectionIncludingBars, but a bar gives -1. Example with heights 50 and 30: y
    /// 10 gives -1, 30 gives 0, 80 gives -1, 110 gives 1.
    /// </summary>
    protected int GetSectionExcludingBars(int x, int y)
    {
      if( x > m_report.iWidth )
        return -1;
      int v = 0;
      int index = 0;
      foreach( CSectionControl c in SectionControls )
      {
        v += 22;
        if( y < v )
          return -1;
        v += c.Height;
        if( y < v )
          return index;
        index++;
      }
      return -1;
    }
    /// <summary>
    /// The inverse of GetSectionExcludingBars: a bar gives its section's index and a body gives -1.
    /// </summary>
    protected int GetSectionBarsOnly(int x, int y)
    {
      if( x > m_report.iWidth )
        return -1;

      int v = 0;
      int index = 0;
      foreach( CSectionControl c in SectionControls )
      {
        v += 22;
        if( y < v )
          return index;
        v += c.Height;
        if( y < v )
          return -1;
        index++;
      }
      // The End bar after the last section gives SectionControls.Count. Example with heights 50
      // and 30: y 130 gives 2.
      v += 22;
      if( y < v )
        return index;
      return -1;
    }
    #endregion

    #region Menu stuff.
    internal bool ChildControlIsSelected
    {
      get
      {
        foreach( CSectionControl control in SectionControls )
          if( control.ChildControlIsSelected )
            return true;
        return false;
      }
    }

    internal void RaiseSelectionChanged()
    {
      CReportControl control = Parent as CReportControl;
      if( control == null )
        System.Diagnostics.Debug.Assert(true); // this is okay.
      else
        control.RaiseSelectionChanged();
    }

    internal bool PasteIsAvailable
    {
      get
      {
  		  System.Windows.Forms.IDataObject d = System.Windows.Forms.Clipboard.GetDataObject();
  		  // Mono gives null for an empty clipboard (.NET an empty data object).
  		  if( d == null )
  		    return false;
	  	  // Paste is offered if the clipboard holds any of the five designer element types.
	  	  if( d.GetDataPresent( typeof( CLineControl ) ) )
          return true;
        if( d.GetDataPresent( typeof( CLabelControl ) ) )
          return true;
        if( d.GetDataPresent( typeof( CDataControl ) ) )
          return true;
        if( d.GetDataPresent( typeof( CAggregateControl ) ) )
          return true;
        if( d.GetDataPresent( typeof( CAlgorithmControl ) ) )
          return true;
        return false;
      }
    }
    internal void Cut()
    {
      foreach( CSectionControl control in SectionControls )
        if( control.Focused )
          control.Cut();
    }
    internal void Copy()
    {
      foreach( CSectionControl control in SectionControls )
        if( control.Focused )
          control.Copy();
    }
    internal void Paste()
    {
      foreach( CSectionControl control in SectionControls )
        if( control.Focused )
          control.Paste();
    }
    internal void Delete()
    {
      foreach( CSectionControl control in SectionControls )
        if( control.Focused )
          control.Delete();
    }

    internal void NewLine()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.NewLine();
    }
    internal void NewLabel()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.NewLabel();
    }
    internal void NewData()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.NewData();
    }
    internal void NewAggregate()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.NewAggregate();
    }
    internal void NewAlgorithm()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.NewAlgorithm();
    }

    /// <summary>
    /// Unlike cut, copy and paste, these go to every section, focused or not.
    /// </summary>
    internal void BringSelectedToFront()
    {
      foreach( CSectionControl c in SectionControls )
        c.BringSelectedToFront();
    }
    internal void SendSelectedToBack()
    {
      foreach( CSectionControl c in SectionControls )
        c.SendSelectedToBack();
    }

    internal bool SectionPropertiesIsAvailable
    {
      get
      {
        foreach( CSectionControl c in SectionControls )
          if( c.Focused )
            return true;
        return false;
      }
    }

    internal bool ControlPropertiesIsAvailable
    {
      get
      {
        return ChildControlIsSelected;
      }
    }

    public void ShowReportProperties()
    {
      CDlgReport dlg = new CDlgReport( m_report);
      if( dlg.ShowDialog( this ) != System.Windows.Forms.DialogResult.OK )
        return;
      // Only an OK result rebuilds the section controls from the edited report.
      SetFromReport();
    }
    public void ShowSectionProperties()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.ShowSectionProperties();    
    }
    public void ShowControlProperties()
    {
      foreach( CSectionControl c in SectionControls )
        if( c.Focused )
          c.ShowControlProperties();
    }
    #endregion

    #region Add SectionControl.
    protected void NewSectionControl(int index, CSection section)
    {
      CSectionControl c = new CSectionControl( this, section );

      // Each insertion lays out the sections and recomputes scroll limits.
      SectionControls.Insert( index, c );
      LayoutSections();
    }
    #endregion

    #region private helpers.
    public void LayoutSections()
    {
      LayoutSectionsNoSetScrollLimits();
      SetScrollLimits();
    }
    private void LayoutSectionsNoSetScrollLimits()
    {
      int y = 0;
      foreach( CSectionControl c in SectionControls )
      {        
        // Each section starts 22 pixels below the running y, leaving room for its bar. Example
        // with heights 50 and 30: tops 22 and 94.
        c.Location = new System.Drawing.Point( 0, y + 22 );        
        y += 22 + c.Height;
      }

      // Adds the End bar; in the example y is 124, so m_iMaxY is 146.
      m_iMaxY = y + 22;
    }

    private void SetFromReport()
    {
      // The focused index is read before Clear so focus can be restored by position after the
      // rebuild.
      int iSelect = iFocusedSection;

      SectionControls.Clear();

      if(m_report == null)
      {
        System.Diagnostics.Debug.Assert(false);
        return;
      }

      SuspendLayout();

      NewSectionControl( 0, m_report.spReport.sectionHeader );
      NewSectionControl( 1, m_report.spPage.sectionHeader );

      // Each group header is inserted at index 2, so headers end up in reverse list order while
      // footers follow list order, nesting them. Example with pairs A and B: B header, A header,
      // detail, A footer, B footer.
      foreach( CSectionPair c in m_report.SectionPairs )
        NewSectionControl( 2, c.sectionHeader );
      
      int i = m_report.SectionPairs.Count + 2;
      NewSectionControl( i++, m_report.sectionDetail );

      foreach( CSectionPair c in m_report.SectionPairs )
        NewSectionControl( i++, c.sectionFooter );

      NewSectionControl( i++, m_report.spPage.sectionFooter );
      NewSectionControl( i++, m_report.spReport.sectionFooter );

      LayoutSections();

      ResumeLayout();

      // Restores focus to the same position if it still exists, else to the first section.
      if( iSelect >= 0 && iSelect < SectionControls.Count )
        SetFocus( iSelect );
      else
        SetFocus( 0 );
      Invalidate();
    }
    #endregion
  }
}
