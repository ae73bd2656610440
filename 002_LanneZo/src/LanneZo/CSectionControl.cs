using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using LanneZo.Controls;
using LanneZo.Report;

namespace LanneZo
{
  /// <summary>
  /// One section of the design view. It is not a Control: CDesignControl paints it and passes it
  /// the mouse and keys. It holds a view control for each control of its CSection, in the same
  /// order, so the last one is painted on top.
  /// </summary>
  internal class CSectionControl
  {
    private CDesignControl m_parent = null;
    public CSection section = null;
    private ArrayList m_Controls = new ArrayList();
    private Point m_ptMouse = Point.Empty;
    private ToolTip m_ToolTip = new ToolTip();

    public Point Location;
    public bool Focused = false;
    public ContextMenu ContextMenu = new ContextMenu();

    public CSectionControl( CDesignControl parent, CSection section )
    {
      m_parent = parent;
      this.section = section;

      foreach( CControlBase c in section.Controls )
        m_Controls.Add( NewControl( c ) );

      ContextMenu.MenuItems.Add( "Cu&t", ( s, e ) => Cut() );
      ContextMenu.MenuItems.Add( "&Copy", ( s, e ) => Copy() );
      ContextMenu.MenuItems.Add( "&Paste", ( s, e ) => Paste() );
      ContextMenu.MenuItems.Add( "&Delete", ( s, e ) => Delete() );
      ContextMenu.MenuItems.Add( "-" );
      ContextMenu.MenuItems.Add( "Insert L&ine", ( s, e ) => NewLine() );
      ContextMenu.MenuItems.Add( "Insert &Label", ( s, e ) => NewLabel() );
      ContextMenu.MenuItems.Add( "Insert D&ata", ( s, e ) => NewData() );
      ContextMenu.MenuItems.Add( "Insert A&ggregate", ( s, e ) => NewAggregate() );
      ContextMenu.MenuItems.Add( "Insert Algo&rithm", ( s, e ) => NewAlgorithm() );
      ContextMenu.MenuItems.Add( "-" );
      ContextMenu.MenuItems.Add( "Bring to &Front", ( s, e ) => BringSelectedToFront() );
      ContextMenu.MenuItems.Add( "Send to &Back", ( s, e ) => SendSelectedToBack() );
      ContextMenu.MenuItems.Add( "-" );
      ContextMenu.MenuItems.Add( "&Section Properties...", ( s, e ) => ShowSectionProperties() );
      ContextMenu.MenuItems.Add( "C&ontrol Properties...", ( s, e ) => ShowControlProperties() );
    }

    /// <summary>
    /// The height is the section's, so a drag of the bar and the section dialog both show at the
    /// next layout.
    /// </summary>
    public int Height
    {
      get { return section.iHeight; }
      set { section.iHeight = value; }
    }
    public Size Size
    {
      get { return new Size( section.report.iWidth, Height ); }
    }

    internal bool ChildControlIsSelected
    {
      get
      {
        foreach( CControl c in m_Controls )
          if( c.bSelected )
            return true;
        return false;
      }
    }

    #region Painting.
    /// <summary>
    /// The graphics come scaled and scrolled; the grid is a dot every X by Y units.
    /// </summary>
    public void OnPaintBackground( PaintEventArgs e )
    {
      using( SolidBrush b = new SolidBrush( section.backColour ) )
        e.Graphics.FillRectangle( b, new Rectangle( Location, Size ) );

      if( !section.grid.bShowGrid )
        return;
      for( int y = 0; y < Height; y += section.grid.Y )
        for( int x = 0; x < Size.Width; x += section.grid.X )
          e.Graphics.FillRectangle( Brushes.Gray, Location.X + x, Location.Y + y, 1, 1 );
    }
    /// <summary>
    /// Controls paint in section coordinates, so the origin moves to the section's location.
    /// </summary>
    public void OnPaint( PaintEventArgs e )
    {
      System.Drawing.Drawing2D.Matrix save = e.Graphics.Transform;
      e.Graphics.TranslateTransform( Location.X, Location.Y );

      foreach( CControl c in m_Controls )
        c.OnPaint( e );

      e.Graphics.Transform = save;
    }
    /// <summary>
    /// The margin covers a line's end handles, which reach past its bounds.
    /// </summary>
    public void InvalidateControl( CControl c )
    {
      Rectangle r = c.ScreenRectangle;
      r.Inflate( 4, 4 );
      m_parent.InvalidateSection( this, r );
    }
    #endregion

    #region Mouse and keys.
    /// <summary>
    /// The parent gives zoomed but unscrolled coordinates; the controls get them relative to the
    /// section. The point is kept for hover and double-click, whose events carry none.
    /// </summary>
    private MouseEventArgs ToSection( MouseEventArgs e )
    {
      m_ptMouse = new Point( e.X - m_parent.ScrollPosition.X - Location.X, e.Y - m_parent.ScrollPosition.Y - Location.Y );
      return new MouseEventArgs( e.Button, e.Clicks, m_ptMouse.X, m_ptMouse.Y, e.Delta );
    }
    /// <summary>
    /// The topmost control under the last mouse point, or null.
    /// </summary>
    private CControl HitControl()
    {
      for( int i = m_Controls.Count - 1; i >= 0; i-- )
        if( ( (CControl)m_Controls[i] ).bHitTest( m_ptMouse.X, m_ptMouse.Y ) )
          return (CControl)m_Controls[i];
      return null;
    }

    /// <summary>
    /// Any button selects the control under the pointer (or none); the left button also starts
    /// its move or resize.
    /// </summary>
    public void OnMouseDown( MouseEventArgs e )
    {
      MouseEventArgs s = ToSection( e );
      CControl hit = HitControl();
      Select( hit );
      if( hit != null && e.Button == MouseButtons.Left )
        hit.OnMouseDown( s );
    }
    public void OnMouseMove( MouseEventArgs e )
    {
      MouseEventArgs s = ToSection( e );
      foreach( CControl c in m_Controls )
        c.OnMouseMove( s );
    }
    public void OnMouseUp( MouseEventArgs e )
    {
      MouseEventArgs s = ToSection( e );
      foreach( CControl c in m_Controls )
        c.OnMouseUp( s );
    }
    public void OnMouseHover( EventArgs e )
    {
      CControl c = HitControl();
      if( c != null )
        m_ToolTip.Show( c.sToolTip, m_parent, m_parent.PointToClient( Control.MousePosition ), m_ToolTip.AutoPopDelay );
    }
    /// <summary>
    /// A double click on a control opens its properties, elsewhere the section's. The control is
    /// released first, since the button's release goes to the dialog.
    /// </summary>
    public void OnDoubleClick( EventArgs e )
    {
      CControl c = HitControl();
      if( c == null )
      {
        ShowSectionProperties();
        return;
      }
      MouseEventArgs s = new MouseEventArgs( MouseButtons.Left, 2, m_ptMouse.X, m_ptMouse.Y, 0 );
      c.OnMouseUp( s );
      c.OnDoubleClick( s );
      m_parent.Invalidate();
    }
    public void OnKeyDown( KeyEventArgs e )
    {
      if( e.KeyCode == Keys.Delete )
        Delete();
    }
    #endregion

    #region Commands.
    /// <summary>
    /// The clipboard holds a view control of the item's own type (the formats
    /// CDesignControl.PasteIsAvailable asks for) around a copy that belongs to no section.
    /// </summary>
    public void Copy()
    {
      foreach( CControl c in m_Controls )
        if( c.bSelected )
        {
          Clipboard.SetDataObject( new DataObject( NewControl( CopyOf( c.controlBase, null ) ) ), true );
          return;
        }
    }
    public void Cut()
    {
      Copy();
      Delete();
    }
    /// <summary>
    /// Each paste adds a fresh copy, so the same clipboard can be pasted again.
    /// </summary>
    public void Paste()
    {
      IDataObject d = Clipboard.GetDataObject();
      foreach( Type t in new Type[] { typeof( CLineControl ), typeof( CLabelControl ), typeof( CDataControl ), typeof( CAggregateControl ), typeof( CAlgorithmControl ) } )
        if( d.GetDataPresent( t ) )
        {
          Add( CopyOf( ( (CControl)d.GetData( t ) ).controlBase, section ) );
          return;
        }
    }
    public void Delete()
    {
      for( int i = m_Controls.Count - 1; i >= 0; i-- )
        if( ( (CControl)m_Controls[i] ).bSelected )
        {
          section.Controls.Remove( ( (CControl)m_Controls[i] ).controlBase );
          m_Controls.RemoveAt( i );
        }
      m_parent.Invalidate();
      m_parent.RaiseSelectionChanged();
    }

    public void NewLine()
    {
      CLine c = new CLine( section );
      if( new CDlgLine( section.report, c ).ShowDialog( m_parent ) == DialogResult.OK )
        Add( c );
    }
    public void NewLabel()
    {
      CLabel c = new CLabel( section );
      if( new CDlgLabel( section.report, c ).ShowDialog( m_parent ) == DialogResult.OK )
        Add( c );
    }
    public void NewData()
    {
      CData c = new CData( section );
      if( new CDlgData( section.report, c ).ShowDialog( m_parent ) == DialogResult.OK )
        Add( c );
    }
    public void NewAggregate()
    {
      CAggregate c = new CAggregate( section );
      if( new CDlgAggregate( section.report, c ).ShowDialog( m_parent ) == DialogResult.OK )
        Add( c );
    }
    public void NewAlgorithm()
    {
      CAlgorithm c = new CAlgorithm( section );
      if( new CDlgAlgorithm( section.report, c ).ShowDialog( m_parent ) == DialogResult.OK )
        Add( c );
    }

    /// <summary>
    /// The order of the section's controls is the print order, so the last is on top.
    /// </summary>
    public void BringSelectedToFront()
    {
      foreach( CControl c in (ArrayList)m_Controls.Clone() )
        if( c.bSelected )
          MoveTo( c, m_Controls.Count - 1 );
      m_parent.Invalidate();
    }
    public void SendSelectedToBack()
    {
      ArrayList a = (ArrayList)m_Controls.Clone();
      for( int i = a.Count - 1; i >= 0; i-- )
        if( ( (CControl)a[i] ).bSelected )
          MoveTo( (CControl)a[i], 0 );
      m_parent.Invalidate();
    }

    public void ShowSectionProperties()
    {
      if( new CDlgSection( section ).ShowDialog( m_parent ) != DialogResult.OK )
        return;
      m_parent.LayoutSections();
    }
    public void ShowControlProperties()
    {
      foreach( CControl c in m_Controls )
        if( c.bSelected )
        {
          c.ShowProperties();
          m_parent.Invalidate();
          return;
        }
    }
    #endregion

    #region private helpers.
    private CControl NewControl( CControlBase c )
    {
      if( c is CLine )
        return new CLineControl( this, (CLine)c );
      if( c is CLabel )
        return new CLabelControl( this, (CLabel)c );
      if( c is CData )
        return new CDataControl( this, (CData)c );
      if( c is CAggregate )
        return new CAggregateControl( this, (CAggregate)c );
      return new CAlgorithmControl( this, (CAlgorithm)c );
    }
    private CControlBase CopyOf( CControlBase c, CSection s )
    {
      if( c is CLine )
        return new CLine( (CLine)c, s );
      if( c is CLabel )
        return new CLabel( (CLabel)c, s );
      if( c is CData )
        return new CData( (CData)c, s );
      if( c is CAggregate )
        return new CAggregate( (CAggregate)c, s );
      return new CAlgorithm( (CAlgorithm)c, s );
    }
    /// <summary>
    /// Adds the control on top and selects it alone.
    /// </summary>
    private void Add( CControlBase c )
    {
      section.Controls.Add( c );
      CControl control = NewControl( c );
      m_Controls.Add( control );
      Select( control );
    }
    private void Select( CControl control )
    {
      foreach( CControl c in m_Controls )
        c.bSelected = c == control;
      m_parent.Invalidate();
      m_parent.RaiseSelectionChanged();
    }
    /// <summary>
    /// Moves a control to index in both the view list and the section.
    /// </summary>
    private void MoveTo( CControl c, int index )
    {
      m_Controls.Remove( c );
      m_Controls.Insert( index, c );
      section.Controls.Remove( c.controlBase );
      section.Controls.Insert( index, c.controlBase );
    }
    #endregion
  }
}
