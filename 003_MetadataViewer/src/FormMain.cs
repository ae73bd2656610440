/*
 * Hosts the main window of a viewer and editor for database metadata reports. The window shows the
 * current report's tables in a tree and binds the grid to whatever the selected tree node carries.
 * Menu items and toolbar buttons all route to a small set of On… methods. Those methods share the
 * current report in Global.Report and use three fields: ReportFileName, the RecentFileList, and
 * SavedReport, a copy taken at each load or save. Comparing the current report with SavedReport
 * decides whether to ask about unsaved changes before New, Open, a recent file or closing. Any
 * change to the metadata ends with SetFromReport, which rebuilds the tree.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace MetadataViewer
{
	public class FormMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu MainMenu;
        private System.Windows.Forms.MenuItem MenuItemFile;
        private System.Windows.Forms.MenuItem MenuItemFileOpen;
        private System.Windows.Forms.MenuItem MenuItemFileSave;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem MenuItemFileExit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuItem MenuItemFileSaveAs;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem MenuItemDatabase;
		private System.Windows.Forms.MenuItem MenuItemDatabaseConnection;
		private System.Windows.Forms.MenuItem MenuItemDatabaseInterrogate;
        private System.Windows.Forms.StatusBar StatusBar;
        private System.Windows.Forms.MenuItem MenuItemFileNew;
        private System.Windows.Forms.MenuItem MenuItemFileClose;
        private System.Windows.Forms.MenuItem MenuItemOptions;
        private System.Windows.Forms.MenuItem MenuItemOptionsCheckVersion;
		private System.Windows.Forms.MenuItem MenuItemOptionsDefaultConnection;
        private System.Windows.Forms.Timer Timer;
		private System.Windows.Forms.MenuItem MenuItemDatabaseGuessRelationships;
		private System.Windows.Forms.TreeView TreeView;
		private System.Windows.Forms.Splitter Splitter;
        private UserDataGrid DataGrid;
        private System.Windows.Forms.ToolBar ToolBar;
        private System.Windows.Forms.ToolBarButton ToolBarButtonFileNew;
        private System.Windows.Forms.ImageList ImageList;
        private System.Windows.Forms.ToolBarButton ToolBarSeparator1;
        private System.Windows.Forms.MenuItem MenuItemAdd;
        private System.Windows.Forms.MenuItem MenuItemAddTable;
		private System.Windows.Forms.MenuItem MenuItemAddForeignKey;
        private System.Windows.Forms.ToolBarButton ToolBarButtonFileOpen;
        private System.Windows.Forms.ToolBarButton ToolBarButtonFileSave;
        private System.Windows.Forms.ToolBarButton ToolBarButtonDatabaseConnection;
        private System.Windows.Forms.ToolBarButton ToolBarButtonDatabaseInterrogate;
        private System.Windows.Forms.ToolBarButton ToolBarSeparator2;
        private System.Windows.Forms.MenuItem MenuItemRemove;
        private System.Windows.Forms.MenuItem MenuItemRemoveTable;


        // File Variables
        private string  ReportFileName = "";
        /// <summary>
        /// Shows recently used report files in the File menu. The constructor configures it, loads
        /// and saves add to it, and a file that fails to load is dropped from it.
        /// </summary>
        private Common.RecentFileList RecentFileList = null;
        /// <summary>
        /// Copy of the report taken when it was last created, loaded or saved. CheckSavedReport
        /// compares Global.Report against it with ValueEquals to detect unsaved changes.
        /// </summary>
        private LanneZo.Report.CReport SavedReport = null;

        // >>> CTORS

		public FormMain()
		{
			// Controls must exist before the recent-file list and the grid's table styles refer to
			// MenuItemFile and DataGrid below.
			InitializeComponent();

            LanneZo.CLicense.Set("MetadataViewer", "LICENSE_KEY_PLACEHOLDER");

            RecentFileList = new Common.RecentFileList();
            // The recent-file list reads and writes its entries under this registry path.
            RecentFileList.RegistryKey = Global.RecentFilesRegistryPath;
            RecentFileList.FileMenu = this.MenuItemFile;
            // Index 7 is the index the designer gives the Exit item among the File menu's eight
            // entries.
            RecentFileList.FileMenuPosition = 7;
            RecentFileList.OnMenuClick += new Common.RecentFileList.MenuClickEventHandler(OnRecentFileClick);

            // Registers one grid table style per kind of object a tree node can carry. The mapping
            // names match the types that SetFromReport places in node Tags.
            AddTablesStyle();
            AddColumnsStyle();
            AddPrimaryKeysStyle();
            AddForeignKeysStyle();

            // The startup load runs on the first tick, once the message loop is running, rather
            // than inside the constructor.
            this.Timer.Enabled = true;
		}

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // Disabling the timer first makes this handler run only once.
            this.Timer.Enabled = false;

            // Element 0 is the program path, so a length of 2 means exactly one argument. For
            // example, "MetadataViewer.exe Sales.NorvavanReport" gives 2 and loads that file. No
            // argument, or more than one, starts a new report.
            string[] args = System.Environment.GetCommandLineArgs();
            if (args.Length != 2)
            {
                OnFileNew();
                return;
            }

            // A file that fails to load starts a new report instead.
            if (!LoadFromFile(args[1])) OnFileNew();
        }

        private void AddTablesStyle()
        {
            DataGridTableStyle TableStyle = new System.Windows.Forms.DataGridTableStyle();
            // Matches a single-element TableInfo array, which is what SetFromReport stores in each
            // table node's Tag.
            TableStyle.MappingName = "TableInfo[]";

            AddColumnStyles(TableStyle, typeof( LanneZo.Metadata.TableInfo ));

            this.DataGrid.TableStyles.Add(TableStyle);
        }

        private void AddColumnsStyle()
        {
            DataGridTableStyle TableStyle = new System.Windows.Forms.DataGridTableStyle();
            TableStyle.MappingName = "ColumnInfoSortedView";

            AddColumnStyles(TableStyle, typeof( LanneZo.Metadata.ColumnInfo ));

            this.DataGrid.TableStyles.Add(TableStyle);
        }

        private void AddPrimaryKeysStyle()
        {
            DataGridTableStyle TableStyle = new System.Windows.Forms.DataGridTableStyle();
            TableStyle.MappingName = "PrimaryKeyInfoSortedView";

            AddColumnStyles(TableStyle, typeof( LanneZo.Metadata.PrimaryKeyInfo ));

            this.DataGrid.TableStyles.Add(TableStyle);
        }

        private void AddForeignKeysStyle()
        {
            DataGridTableStyle TableStyle = new System.Windows.Forms.DataGridTableStyle();
            TableStyle.MappingName = "ForeignKeyInfoSortedView";

            AddColumnStyles(TableStyle, typeof( LanneZo.Metadata.ForeignKeyInfo ));

            this.DataGrid.TableStyles.Add(TableStyle);
        }

        /// <summary>
        /// Registers a SortProperty and a ColumnPropertyDictionary under the style's mapping name,
        /// then lets the dictionary fill the style's columns from type t. FormMain_Closing later
        /// finds both by that same key to save them.
        /// </summary>
        private void AddColumnStyles(DataGridTableStyle ts, Type t)
        {
            this.DataGrid.SortProperties[ts.MappingName] = new SortProperty( ts.MappingName );

            ColumnPropertyDictionary cp = new ColumnPropertyDictionary(ts.MappingName, t);
            this.DataGrid.ColumnProperties[ts.MappingName] = cp;
            cp.SetColumnStyles( ts );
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
            this.MainMenu = new System.Windows.Forms.MainMenu();
            this.MenuItemFile = new System.Windows.Forms.MenuItem();
            this.MenuItemFileNew = new System.Windows.Forms.MenuItem();
            this.MenuItemFileOpen = new System.Windows.Forms.MenuItem();
            this.MenuItemFileClose = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.MenuItemFileSave = new System.Windows.Forms.MenuItem();
            this.MenuItemFileSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.MenuItemFileExit = new System.Windows.Forms.MenuItem();
            this.MenuItemDatabase = new System.Windows.Forms.MenuItem();
            this.MenuItemDatabaseConnection = new System.Windows.Forms.MenuItem();
            this.MenuItemDatabaseInterrogate = new System.Windows.Forms.MenuItem();
            this.MenuItemDatabaseGuessRelationships = new System.Windows.Forms.MenuItem();
            this.MenuItemAdd = new System.Windows.Forms.MenuItem();
            this.MenuItemAddTable = new System.Windows.Forms.MenuItem();
            this.MenuItemAddForeignKey = new System.Windows.Forms.MenuItem();
            this.MenuItemOptions = new System.Windows.Forms.MenuItem();
            this.MenuItemOptionsCheckVersion = new System.Windows.Forms.MenuItem();
            this.MenuItemOptionsDefaultConnection = new System.Windows.Forms.MenuItem();
            this.ToolBar = new System.Windows.Forms.ToolBar();
            this.ToolBarButtonFileNew = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButtonFileOpen = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButtonFileSave = new System.Windows.Forms.ToolBarButton();
            this.ToolBarSeparator1 = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButtonDatabaseConnection = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButtonDatabaseInterrogate = new System.Windows.Forms.ToolBarButton();
            this.ToolBarSeparator2 = new System.Windows.Forms.ToolBarButton();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.StatusBar = new System.Windows.Forms.StatusBar();
            this.Timer = new System.Windows.Forms.Timer(this.components);
            this.TreeView = new System.Windows.Forms.TreeView();
            this.Splitter = new System.Windows.Forms.Splitter();
            this.DataGrid = new MetadataViewer.UserDataGrid();
            this.MenuItemRemove = new System.Windows.Forms.MenuItem();
            this.MenuItemRemoveTable = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.MenuItemFile,
                                                                                     this.MenuItemDatabase,
                                                                                     this.MenuItemAdd,
                                                                                     this.MenuItemRemove,
                                                                                     this.MenuItemOptions});
            // 
            // MenuItemFile
            // 
            this.MenuItemFile.Index = 0;
            this.MenuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.MenuItemFileNew,
                                                                                         this.MenuItemFileOpen,
                                                                                         this.MenuItemFileClose,
                                                                                         this.menuItem2,
                                                                                         this.MenuItemFileSave,
                                                                                         this.MenuItemFileSaveAs,
                                                                                         this.menuItem1,
                                                                                         this.MenuItemFileExit});
            this.MenuItemFile.Text = "&File";
            this.MenuItemFile.Popup += new System.EventHandler(this.MenuItemFile_Popup);
            // 
            // MenuItemFileNew
            // 
            this.MenuItemFileNew.Index = 0;
            this.MenuItemFileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.MenuItemFileNew.Text = "&New";
            this.MenuItemFileNew.Click += new System.EventHandler(this.MenuItemFileNew_Click);
            // 
            // MenuItemFileOpen
            // 
            this.MenuItemFileOpen.Index = 1;
            this.MenuItemFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.MenuItemFileOpen.Text = "&Open...";
            this.MenuItemFileOpen.Click += new System.EventHandler(this.MenuItemFileOpen_Click);
            // 
            // MenuItemFileClose
            // 
            this.MenuItemFileClose.Index = 2;
            this.MenuItemFileClose.Text = "&Close";
            this.MenuItemFileClose.Click += new System.EventHandler(this.MenuItemFileClose_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.Text = "-";
            // 
            // MenuItemFileSave
            // 
            this.MenuItemFileSave.Index = 4;
            this.MenuItemFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.MenuItemFileSave.Text = "&Save";
            this.MenuItemFileSave.Click += new System.EventHandler(this.MenuItemFileSave_Click);
            // 
            // MenuItemFileSaveAs
            // 
            this.MenuItemFileSaveAs.Index = 5;
            this.MenuItemFileSaveAs.Text = "Save &As...";
            this.MenuItemFileSaveAs.Click += new System.EventHandler(this.MenuItemFileSaveAs_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            this.menuItem1.Text = "-";
            // 
            // MenuItemFileExit
            // 
            this.MenuItemFileExit.Index = 7;
            this.MenuItemFileExit.Text = "E&xit";
            this.MenuItemFileExit.Click += new System.EventHandler(this.MenuItemFileExit_Click);
            // 
            // MenuItemDatabase
            // 
            this.MenuItemDatabase.Index = 1;
            this.MenuItemDatabase.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.MenuItemDatabaseConnection,
                                                                                             this.MenuItemDatabaseInterrogate,
                                                                                             this.MenuItemDatabaseGuessRelationships});
            this.MenuItemDatabase.Text = "&Database";
            // 
            // MenuItemDatabaseConnection
            // 
            this.MenuItemDatabaseConnection.Index = 0;
            this.MenuItemDatabaseConnection.Text = "&Connection...";
            this.MenuItemDatabaseConnection.Click += new System.EventHandler(this.MenuItemDatabaseConnection_Click);
            // 
            // MenuItemDatabaseInterrogate
            // 
            this.MenuItemDatabaseInterrogate.Index = 1;
            this.MenuItemDatabaseInterrogate.Text = "&Interrogate";
            this.MenuItemDatabaseInterrogate.Click += new System.EventHandler(this.MenuItemDatabaseInterrogate_Click);
            // 
            // MenuItemDatabaseGuessRelationships
            // 
            this.MenuItemDatabaseGuessRelationships.Index = 2;
            this.MenuItemDatabaseGuessRelationships.Text = "&Guess Relationships";
            this.MenuItemDatabaseGuessRelationships.Click += new System.EventHandler(this.MenuItemDatabaseGuessRelationships_Click);
            // 
            // MenuItemAdd
            // 
            this.MenuItemAdd.Index = 2;
            this.MenuItemAdd.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.MenuItemAddTable,
                                                                                        this.MenuItemAddForeignKey});
            this.MenuItemAdd.Text = "&Add";
            // 
            // MenuItemAddTable
            // 
            this.MenuItemAddTable.Index = 0;
            this.MenuItemAddTable.Text = "&Table...";
            this.MenuItemAddTable.Click += new System.EventHandler(this.MenuItemAddTable_Click);
            // 
            // MenuItemAddForeignKey
            // 
            this.MenuItemAddForeignKey.Index = 1;
            this.MenuItemAddForeignKey.Text = "&Foreign Key...";
            this.MenuItemAddForeignKey.Click += new System.EventHandler(this.MenuItemAddForeignKey_Click);
            // 
            // MenuItemOptions
            // 
            this.MenuItemOptions.Index = 4;
            this.MenuItemOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                            this.MenuItemOptionsCheckVersion,
                                                                                            this.MenuItemOptionsDefaultConnection});
            this.MenuItemOptions.Text = "&Options";
            // 
            // MenuItemOptionsCheckVersion
            // 
            this.MenuItemOptionsCheckVersion.Checked = true;
            this.MenuItemOptionsCheckVersion.Index = 0;
            this.MenuItemOptionsCheckVersion.Text = "Check &Version On Start";
            this.MenuItemOptionsCheckVersion.Visible = false;
            // 
            // MenuItemOptionsDefaultConnection
            // 
            this.MenuItemOptionsDefaultConnection.Index = 1;
            this.MenuItemOptionsDefaultConnection.Text = "Default &Connection...";
            this.MenuItemOptionsDefaultConnection.Click += new System.EventHandler(this.MenuItemOptionsDefaultConnection_Click);
            // 
            // ToolBar
            // 
            this.ToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.ToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                       this.ToolBarButtonFileNew,
                                                                                       this.ToolBarButtonFileOpen,
                                                                                       this.ToolBarButtonFileSave,
                                                                                       this.ToolBarSeparator1,
                                                                                       this.ToolBarButtonDatabaseConnection,
                                                                                       this.ToolBarButtonDatabaseInterrogate,
                                                                                       this.ToolBarSeparator2});
            this.ToolBar.DropDownArrows = true;
            this.ToolBar.ImageList = this.ImageList;
            this.ToolBar.Location = new System.Drawing.Point(0, 0);
            this.ToolBar.Name = "ToolBar";
            this.ToolBar.ShowToolTips = true;
            this.ToolBar.Size = new System.Drawing.Size(792, 28);
            this.ToolBar.TabIndex = 0;
            this.ToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // ToolBarButtonFileNew
            // 
            this.ToolBarButtonFileNew.ImageIndex = 0;
            this.ToolBarButtonFileNew.ToolTipText = "New";
            // 
            // ToolBarButtonFileOpen
            // 
            this.ToolBarButtonFileOpen.ImageIndex = 1;
            this.ToolBarButtonFileOpen.ToolTipText = "Open";
            // 
            // ToolBarButtonFileSave
            // 
            this.ToolBarButtonFileSave.ImageIndex = 2;
            this.ToolBarButtonFileSave.ToolTipText = "Save";
            // 
            // ToolBarSeparator1
            // 
            this.ToolBarSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // ToolBarButtonDatabaseConnection
            // 
            this.ToolBarButtonDatabaseConnection.ImageIndex = 3;
            this.ToolBarButtonDatabaseConnection.ToolTipText = "Connection";
            // 
            // ToolBarButtonDatabaseInterrogate
            // 
            this.ToolBarButtonDatabaseInterrogate.ImageIndex = 4;
            this.ToolBarButtonDatabaseInterrogate.ToolTipText = "Interrogate";
            // 
            // ToolBarSeparator2
            // 
            this.ToolBarSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // ImageList
            // 
            this.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // StatusBar
            // 
            this.StatusBar.Location = new System.Drawing.Point(0, 528);
            this.StatusBar.Name = "StatusBar";
            this.StatusBar.Size = new System.Drawing.Size(792, 22);
            this.StatusBar.TabIndex = 1;
            this.StatusBar.Text = "Ready";
            // 
            // Timer
            // 
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // TreeView
            // 
            this.TreeView.Dock = System.Windows.Forms.DockStyle.Left;
            this.TreeView.FullRowSelect = true;
            this.TreeView.HideSelection = false;
            this.TreeView.ImageIndex = -1;
            this.TreeView.Location = new System.Drawing.Point(0, 28);
            this.TreeView.Name = "TreeView";
            this.TreeView.SelectedImageIndex = -1;
            this.TreeView.ShowRootLines = false;
            this.TreeView.Size = new System.Drawing.Size(216, 500);
            this.TreeView.TabIndex = 2;
            this.TreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
            // 
            // Splitter
            // 
            this.Splitter.Location = new System.Drawing.Point(216, 28);
            this.Splitter.Name = "Splitter";
            this.Splitter.Size = new System.Drawing.Size(3, 500);
            this.Splitter.TabIndex = 3;
            this.Splitter.TabStop = false;
            // 
            // DataGrid
            // 
            this.DataGrid.CaptionVisible = false;
            this.DataGrid.DataMember = "";
            this.DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.DataGrid.Location = new System.Drawing.Point(219, 28);
            this.DataGrid.Name = "DataGrid";
            this.DataGrid.Size = new System.Drawing.Size(573, 500);
            this.DataGrid.TabIndex = 4;
            // 
            // MenuItemRemove
            // 
            this.MenuItemRemove.Index = 3;
            this.MenuItemRemove.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                           this.MenuItemRemoveTable});
            this.MenuItemRemove.Text = "&Remove";
            // 
            // MenuItemRemoveTable
            // 
            this.MenuItemRemoveTable.Index = 0;
            this.MenuItemRemoveTable.Text = "&Table...";
            this.MenuItemRemoveTable.Click += new System.EventHandler(this.MenuItemRemoveTable_Click);
            // 
            // FormMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 550);
            this.Controls.Add(this.DataGrid);
            this.Controls.Add(this.Splitter);
            this.Controls.Add(this.TreeView);
            this.Controls.Add(this.StatusBar);
            this.Controls.Add(this.ToolBar);
            this.Menu = this.MainMenu;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Metadata Viewer";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
		static void Main()
        {
            System.Windows.Forms.Application.Run(new FormMain());
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc (ref m);

            // The base handler runs first. The custom message is posted by OnForeignKeyListChanged
            // and finishes its work here.
            if (m.Msg == Global.WM_DeleteHangingForeignKey)
            {
                OnDeleteHangingForeignKey();
            }
        }

        private void ToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Each button maps to exactly one action. Separator buttons match none of these tests
            // and do nothing.
            if (e.Button == this.ToolBarButtonFileNew)
            {
                OnFileNew();
            }
            if (e.Button == this.ToolBarButtonFileOpen)
            {
                OnFileOpen();
            }
            if (e.Button == this.ToolBarButtonFileSave)
            {
                OnFileSave();
            }
            if (e.Button == this.ToolBarButtonDatabaseConnection)
            {
                OnDatabaseConnection();
            }
            if (e.Button == this.ToolBarButtonDatabaseInterrogate)
            {
                OnDatabaseInterrogate();
            }
        }

        private void MenuItemFileNew_Click(object sender, System.EventArgs e)
        {
            OnFileNew();
        }

        private void MenuItemFileOpen_Click(object sender, System.EventArgs e)
        {
            OnFileOpen();
        }

        private void MenuItemFileClose_Click(object sender, System.EventArgs e)
        {
            // Close has no handler of its own: it asks about unsaved changes and then starts a new
            // report, like New.
            OnFileNew();
        }

        private void MenuItemFileSave_Click(object sender, System.EventArgs e)
        {
            OnFileSave();
        }

        private void MenuItemFileSaveAs_Click(object sender, System.EventArgs e)
        {
            OnFileSaveAs();
        }

        private void MenuItemFileExit_Click(object sender, System.EventArgs e)
        {
            OnFileExit();
        }

        private void MenuItemDatabaseConnection_Click(object sender, System.EventArgs e)
        {
            OnDatabaseConnection();
        }

        private void MenuItemDatabaseInterrogate_Click(object sender, System.EventArgs e)
        {
            OnDatabaseInterrogate();
        }

        private void MenuItemDatabaseGuessRelationships_Click(object sender, System.EventArgs e)
        {
            OnDatabaseGuessRelationships();
        }

        private void MenuItemAddTable_Click(object sender, System.EventArgs e)
        {
            OnAddTable();
        }

        private void MenuItemAddForeignKey_Click(object sender, System.EventArgs e)
        {
            OnAddForeignKey();
        }

        private void MenuItemRemoveTable_Click(object sender, System.EventArgs e)
        {
            OnRemoveTable();
        }

        private void MenuItemOptionsDefaultConnection_Click(object sender, System.EventArgs e)
        {
            OnOptionsDefaultConnection();
        }

        private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            OnTreeViewSelect();
        }

        private void SetTitle()
        {
            // With no file name this part is empty, so the title reads just "Metadata Viewer v"
            // plus the version. For Sales.NorvavanReport it reads "Sales - Metadata Viewer v" plus the
            // version.
            this.Text = System.IO.Path.GetFileNameWithoutExtension(ReportFileName);

            if (ReportFileName.Length != 0)
                this.Text += " - ";

            this.Text += "Metadata Viewer v" + Global.Version;
        }

        private void MenuItemFile_Popup(object sender, System.EventArgs e)
        {
            // Refreshes the recent-file entries each time the File menu opens.
            RecentFileList.SetMenuItems();
        }

        private void OnFileNew()
        {
            // Cancel leaves the current report and file name untouched. A No or Yes answer goes
            // on; a Yes answer means the save already succeeded.
            if (CheckSavedReport() == DialogResult.Cancel) return;

            ReportFileName = "";
            SetTitle();

            LanneZo.Metadata.CMetadata Metadata = new LanneZo.Metadata.CMetadata();

            // The default connection and auto-interrogate flag come from the settings written by
            // OnOptionsDefaultConnection.
            string DefaultConnection = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultConnectionValueName, Global.DefaultDefaultConnection);
            bool   DefaultInterrogate = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultInterrogateValueName, Global.DefaultDefaultInterrogate);

            if (DefaultInterrogate)
            {
                using ( new Common.StatusBarText( this.StatusBar, "Interrogating Database...") )
                {
                    // A failed interrogation only shows a message. The report below is still
                    // created, using this same metadata object.
                    if (!Metadata.Interrogate(DefaultConnection))
                    {
                        System.Windows.Forms.MessageBox.Show("Failed to interrogate database", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        Common.User32.MessageBeep(Common.MB.OK);
                    }
                }

                RemoveUnwantedOracleTables( Metadata );
            }

            Global.Report = new LanneZo.Report.CReport(DefaultConnection, Metadata);
            // The baseline copy makes a fresh report count as unchanged until it is edited.
            SavedReport = new LanneZo.Report.CReport(Global.Report);

            SetFromReport();
        }

        private void OnRecentFileClick( object sender, Common.RecentFileList.MenuClickEventArgs e )
        {
            if (CheckSavedReport() == DialogResult.Cancel) return;

            // A recent entry whose file can't be loaded is removed from the list so it isn't
            // offered again. LoadFromFile has already shown the reason.
            if (!LoadFromFile(e.Filename))
            {
                RecentFileList.RemoveFile( e.Filename );
            }
        }

        private void OnFileOpen()
        {
            if (CheckSavedReport() == DialogResult.Cancel) return;

            string InitialDirectory = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.ReportFileDirectoryValueName, Global.DefaultReportFileDirectory);

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = InitialDirectory;
            openFileDialog.Filter = "NorvavanReport Files (*.NorvavanReport)|*.NorvavanReport|All Files (*.*)|*.*";

            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The directory is remembered only after a successful load. The next Open or Save As
            // dialog then starts there.
            if (!LoadFromFile(openFileDialog.FileName))
                return;

            Common.Settings.Set(Global.NorvavanReporterRegistrySettingsPath, null, Global.ReportFileDirectoryValueName, System.IO.Path.GetDirectoryName(openFileDialog.FileName));
        }

        /// <summary>
        /// Returns true when the file is now the current report. On success it also records the
        /// file in the recent list, sets the title, takes a new SavedReport baseline and rebuilds
        /// the tree. On false, a message has already been shown.
        /// </summary>
        private bool LoadFromFile(string filename)
        {
            try
            {
                // The file loads into a new report, which replaces the open one only after a
                // successful load, so a failed load leaves the open report as it was.
                LanneZo.Report.CReport Report = new LanneZo.Report.CReport();
                Report.LoadFromFile(filename);
                Global.Report = Report;

                RecentFileList.InsertFile(filename);

                ReportFileName = filename;
                SetTitle();

                SavedReport = new LanneZo.Report.CReport(Global.Report);

                SetFromReport();

                return true;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show(
                    "Directory does not exist :\n\n" + System.IO.Path.GetDirectoryName(filename),
                    "Failed to load report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
            catch (System.IO.FileNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show(
                    "File does not exist :\n\n" + filename,
                    "Failed to load report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    ex.ToString(),
                    "Failed to load report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Returns OK only when the report was written. Cancel covers a Save As cancelled by the
        /// user and a failed write, and it makes CheckSavedReport abort the pending New, Open or
        /// Close.
        /// </summary>
        private DialogResult OnFileSave()
        {
            // A report that has never been saved has no file name, so saving falls through to Save
            // As.
            if (ReportFileName.Length == 0)
            {
                return OnFileSaveAs();
            }

            // An existing read-only file is not overwritten silently. The user is sent to Save As,
            // which asks before overwriting.
            if (System.IO.File.Exists(ReportFileName) && ((System.IO.File.GetAttributes(ReportFileName) & System.IO.FileAttributes.ReadOnly) > 0))
            {
                return OnFileSaveAs();
            }
            try
            {
                Global.Report.SaveToFile(ReportFileName);
                // The baseline is taken only after a successful write, so a failed save still
                // counts as unsaved.
                SavedReport = new LanneZo.Report.CReport( Global.Report );
            }
            catch (Exception ex)
            {
                 System.Windows.Forms.MessageBox.Show(
                    ex.ToString(),
                    "Failed to save report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return DialogResult.Cancel;
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Returns OK after writing to the chosen file and making it the report's file. Cancel
        /// means the dialog was dismissed, a read-only overwrite was declined, or the write failed.
        /// On Cancel, ReportFileName and the title stay unchanged.
        /// </summary>
        private DialogResult OnFileSaveAs()
        {
            string InitialDirectory = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.ReportFileDirectoryValueName, Global.DefaultReportFileDirectory);

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = InitialDirectory;
            saveFileDialog.Filter = "NorvavanReport Files (*.NorvavanReport)|*.NorvavanReport";

            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return DialogResult.Cancel;
            }

            bool ChangeAttributes = false;

            // The test uses a bitwise AND with ReadOnly; any non-zero result means the flag is
            // set.
            if (System.IO.File.Exists(saveFileDialog.FileName) && ((System.IO.File.GetAttributes(saveFileDialog.FileName) & System.IO.FileAttributes.ReadOnly) > 0))
            {
                DialogResult r = System.Windows.Forms.MessageBox.Show(
                    "File is readonly.\n\nAre you sure you want to overwrite ?",
                    "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);

                // The default button is No, so pressing Enter on this prompt does not overwrite.
                if (r != DialogResult.Yes) return DialogResult.Cancel;

                ChangeAttributes = true;
                System.IO.FileAttributes fa = System.IO.File.GetAttributes( saveFileDialog.FileName );
                // Only the ReadOnly bit is cleared; the file's other attribute bits are kept.
                System.IO.File.SetAttributes( saveFileDialog.FileName, fa & ~System.IO.FileAttributes.ReadOnly );
            }

            try
            {
                Global.Report.SaveToFile(saveFileDialog.FileName);
                SavedReport = new LanneZo.Report.CReport( Global.Report );
            }
            catch (Exception ex)
            {
                // The ReadOnly bit cleared above is put back after a failed write too.
                if (ChangeAttributes) System.IO.File.SetAttributes(saveFileDialog.FileName, System.IO.File.GetAttributes(saveFileDialog.FileName) | System.IO.FileAttributes.ReadOnly);
                System.Windows.Forms.MessageBox.Show(
                    ex.ToString(),
                    "Failed to save report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return DialogResult.Cancel;
            }

            if (ChangeAttributes)
            {
                System.IO.FileAttributes fa = System.IO.File.GetAttributes(saveFileDialog.FileName);
                System.IO.File.SetAttributes(saveFileDialog.FileName, fa | System.IO.FileAttributes.ReadOnly);
            }

            // The file name changes only after the write succeeds, so later Saves go to this file.
            ReportFileName = saveFileDialog.FileName;
            SetTitle();

            Common.Settings.Set(Global.NorvavanReporterRegistrySettingsPath, null, Global.ReportFileDirectoryValueName, System.IO.Path.GetDirectoryName(saveFileDialog.FileName));

            RecentFileList.InsertFile(saveFileDialog.FileName);

            return DialogResult.OK;
        }

        private void OnFileExit()
        {
            this.Close();
        }

        private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the unsaved-changes prompt, or a failed save, keeps the window open and
            // skips saving the grid settings.
            if (CheckSavedReport() == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            // Sort settings are saved first, then column settings. Each ColumnPropertyDictionary
            // is first updated from its live table style, so the registry gets the grid's current
            // state.
            foreach (SortProperty sp in this.DataGrid.SortProperties.Values)
            {
                sp.SaveToRegistry();
            }

            foreach (DataGridTableStyle dt in this.DataGrid.TableStyles)
            {
                ColumnPropertyDictionary cp = (ColumnPropertyDictionary)this.DataGrid.ColumnProperties[ dt.MappingName ];

                // A table style with no registered ColumnPropertyDictionary is skipped.
                if (cp == null) continue;

                cp.UpdateFromGrid( dt );
            }

            foreach (ColumnPropertyDictionary cp in this.DataGrid.ColumnProperties.Values)
            {
                cp.SaveToRegistry();
            }
        }

        /// <summary>
        /// Returns No when there is nothing to save: no report yet, or a report equal to the
        /// SavedReport baseline. Otherwise it returns the user's answer, except that Yes becomes
        /// Cancel when the save then fails or is cancelled. Callers test only for Cancel.
        /// </summary>
        private DialogResult CheckSavedReport()
        {
            if (Global.Report == null) return DialogResult.No;
            if (Global.Report.ValueEquals(SavedReport)) return DialogResult.No;

            string Message = "Do you want to save the changes to this report ?";
            if (ReportFileName.Length != 0)
            {
                // For example, a ReportFileName of "C:\\Reports\\Sales.NorvavanReport" gives "Do
                // you want to save the changes to Sales ?".
                Message = "Do you want to save the changes to " + System.IO.Path.GetFileNameWithoutExtension(ReportFileName) + " ?";
            }

            DialogResult r = System.Windows.Forms.MessageBox.Show(
                Message,
                "Report has changed",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Warning);

            if (r == DialogResult.Yes)
                if (OnFileSave() == DialogResult.Cancel) return DialogResult.Cancel;

            return r;
        }

        private void OnDatabaseConnection()
        {
            DlgConnection frm = new DlgConnection();
            frm.Connection = Global.Report.sConnection;

            // Only OK changes the report's connection. A new connection alone does not reload the
            // metadata unless the dialog's interrogate option is set.
            if (frm.ShowDialog() != DialogResult.OK) return;

            Global.Report.sConnection = frm.Connection;

            if (frm.Interrogate)
            {
                OnDatabaseInterrogate();
            }
        }

        /// <summary>
        /// Drops every table whose schema is one of the five names listed below. Names are gathered
        /// first and removed in a second loop, so m.Tables is not changed while it is being
        /// enumerated.
        /// </summary>
        private void RemoveUnwantedOracleTables(LanneZo.Metadata.CMetadata m)
        {
            System.Collections.Specialized.StringCollection c = new System.Collections.Specialized.StringCollection();

            foreach (LanneZo.Metadata.TableInfo t in m.Tables.Values)
            {
                if (t.Schema == "XDB") { c.Add(t.Name); continue; }
                if (t.Schema == "MDSYS") { c.Add(t.Name); continue; }
                if (t.Schema == "WKSYS") { c.Add(t.Name); continue; }
                if (t.Schema == "WMSYS") { c.Add(t.Name); continue; }
                if (t.Schema == "CTXSYS") { c.Add(t.Name); continue; }
            }

            foreach (string s in c)
            {
                m.RemoveTable(s);
            }
        }

        private void OnDatabaseInterrogate()
        {
            // Interrogation fills a new metadata object, so a failure leaves the report's existing
            // metadata as it was.
            LanneZo.Metadata.CMetadata cMetadata = new LanneZo.Metadata.CMetadata();

            using ( new Common.StatusBarText( this.StatusBar, "Interrogating Database...") )
            {
                if (!cMetadata.Interrogate(Global.Report.sConnection))
                {
                    System.Windows.Forms.MessageBox.Show("Failed to interrogate database.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
            }
            Common.User32.MessageBeep(Common.MB.OK);

            RemoveUnwantedOracleTables( cMetadata );

            // The new metadata replaces the old one whole, so tables and foreign keys added by
            // hand through the Add menu are gone after this.
            Global.Report.metadata = cMetadata;

            // Zero foreign keys is only a warning. The metadata is kept and the tree is rebuilt
            // anyway.
            if (cMetadata.ForeignKeyCount == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    "This database contains no foreign key information.\n\nPlease contact your database developer.",
                    "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            SetFromReport();
        }

        private void OnDatabaseGuessRelationships()
        {
            // The count returned is shown as the number of foreign keys added, then the tree is
            // rebuilt so they appear.
            int r = Global.Report.metadata.GuessRelationships();
            System.Windows.Forms.MessageBox.Show(string.Format ("{0} ForeignKeys added.", r));
            SetFromReport();
        }

        private void OnAddTable()
        {
            DlgAddTable frm = new DlgAddTable();
            if (frm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LanneZo.Metadata.CMetadata Metadata = Global.Report.metadata;

            // The new table carries only its name.
            LanneZo.Metadata.TableInfo TableInfo = new LanneZo.Metadata.TableInfo();
            TableInfo.Name = frm.Table;
            Metadata.AddTable(TableInfo);

            SetFromReport();
            // The tree was just rebuilt, so the new node is found by its path and selected.
            // Selecting it binds the grid to that table.
            SelectTreeNode("Tables/" + TableInfo.Name);
        }

        private void OnAddForeignKey()
        {
            LanneZo.Metadata.CMetadata Metadata = Global.Report.metadata;

            DlgAddForeignKey frm = new DlgAddForeignKey( Metadata );
            if (frm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LanneZo.Metadata.ForeignKeyInfo ForeignKey = new LanneZo.Metadata.ForeignKeyInfo();
            ForeignKey.PKTableName = frm.PrimaryTable.Name;
            // Both column names and the ordinal start at these fixed values. The user picks only
            // the two tables in the dialog.
            ForeignKey.PKColumnName = "ColumnName";
            ForeignKey.FKTableName = frm.ForeignTable.Name;
            ForeignKey.FKColumnName = "ColumnName";
            ForeignKey.Ordinal = 1;
            Metadata.AddForeignKey(ForeignKey);

            SetFromReport();
            // Selects the ForeignKeys child under the primary table whose text is the foreign
            // table's name. If SetFromReport shows no node with that path, nothing is selected.
            SelectTreeNode("Tables/" + ForeignKey.PKTableName + "/ForeignKeys/" + ForeignKey.FKTableName);
        }

        private void OnRemoveTable()
        {
            LanneZo.Metadata.CMetadata Metadata = Global.Report.metadata;

            DlgRemoveTable frm = new DlgRemoveTable( Metadata );
            if (frm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The table is removed by name, and the rebuilt tree no longer shows it.
            Metadata.RemoveTable(frm.Table.Name);

            SetFromReport();
        }

        private void OnOptionsDefaultConnection()
        {
            string DefaultConnection  = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultConnectionValueName,  Global.DefaultDefaultConnection);
            bool   DefaultInterrogate = Common.Settings.Get(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultInterrogateValueName, Global.DefaultDefaultInterrogate);

            DlgConnection frm = new DlgConnection();
            frm.Connection = DefaultConnection;
            frm.Interrogate = DefaultInterrogate;

            if (frm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // Only the stored defaults change; the open report's connection stays as it is.
            // OnFileNew reads these values the next time a report is created.
            Common.Settings.Set(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultConnectionValueName,  frm.Connection);
            Common.Settings.Set(Global.NorvavanReporterRegistrySettingsPath, null, Global.DefaultInterrogateValueName, frm.Interrogate);
        }

        private void SelectTreeNode(string Path)
        {
            SelectTreeNode(this.TreeView.Nodes, Path);
        }

        /// <summary>
        /// Walks the path one level per call, splitting on '/' or '\\'. For example,
        /// "Tables/Orders/Columns" matches "Tables" among the root nodes, then recurses with
        /// "Orders/Columns" on its children, then with "Columns". The node matched at the last
        /// level is selected. If a name at any level has no matching node, the call returns without
        /// changing the selection.
        /// </summary>
        private void SelectTreeNode(System.Windows.Forms.TreeNodeCollection Nodes, string Path)
        {
            string[] Names = Path.Split(new char[] {'\\','/'});

            System.Windows.Forms.TreeNode Node = null;

            foreach (System.Windows.Forms.TreeNode node in Nodes)
            {
                // When several siblings have the same text, the loop keeps the last one.
                if (node.Text == Names[0])
                {
                    Node = node;
                }
            }

            if (Node == null)
            {
                return;
            }

            if (Names.Length == 1)
            {
                this.TreeView.SelectedNode = Node ;
                return;
            }

            SelectTreeNode(Node.Nodes, string.Join("/", Names, 1, Names.Length-1));
        }

        /// <summary>
        /// Rebuilds the whole tree from Global.Report.metadata. Each node's Tag is the object the
        /// grid binds to when that node is selected: a one-element table array, a sorted view of
        /// columns, primary keys, or the foreign keys toward one other table. Any previous
        /// selection and expansion is lost.
        /// </summary>
        private void SetFromReport()
        {
            TreeView.BeginUpdate();

            TreeView.Nodes.Clear();

            System.Windows.Forms.TreeNode Tables = this.TreeView.Nodes.Add("Tables");

            foreach (LanneZo.Metadata.TableItem Table in Global.Report.metadata.Tables.Values)
            {
                System.Windows.Forms.TreeNode Node=null;
                System.Windows.Forms.TreeNode ForeignRelationshipNode;
                System.Windows.Forms.TreeNode ForeignKeyNode;

                Node = Tables.Nodes.Add(Table.Name);
                Node.Tag = new LanneZo.Metadata.TableInfo[] { Table };

                Node.Nodes.Add("Columns").Tag = new ColumnInfoSortedView( Table.Columns);
                Node.Nodes.Add("PrimaryKeys").Tag = new PrimaryKeyInfoSortedView( Table.PrimaryKeys );

                ForeignRelationshipNode = Node.Nodes.Add("ForeignKeys");
                foreach (System.Collections.DictionaryEntry Item in Table.ForeignKeys)
                {
                    ForeignKeyInfoSortedView cf = new ForeignKeyInfoSortedView((System.Collections.IList) Item.Value);
                    // Each foreign-key view reports its list changes so that a group emptied in
                    // the grid can be removed from the metadata and then from the tree.
                    cf.ListChanged += new ListChangedEventHandler(OnForeignKeyListChanged);

                    // The child node's text is the dictionary key. OnForeignKeyListChanged later
                    // passes this text back to RemoveForeignKeys.
                    ForeignKeyNode = ForeignRelationshipNode.Nodes.Add((string) Item.Key);
                    ForeignKeyNode.Tag = cf;
                }
            }

            // The "Tables" root has no Tag, so this selection binds the grid to null until a child
            // node is chosen.
            this.TreeView.SelectedNode = Tables;
            Tables.Expand();

            TreeView.EndUpdate();
        }

        /// <summary>
        /// Acts only when the selected node's foreign-key list has become empty. It uses the
        /// selected node rather than sender, on the premise that grid edits change the list the
        /// selected node is bound to.
        /// </summary>
        private void OnForeignKeyListChanged(object sender,  System.ComponentModel.ListChangedEventArgs e)
        {
            System.Windows.Forms.TreeNode ForeignKeyNode = this.TreeView.SelectedNode;

            // Get the tag
            object t = ForeignKeyNode.Tag;
            if (!(t is ForeignKeyInfoSortedView)) return;

            // Get the ForeignKeyInfoCollection
            ForeignKeyInfoSortedView cf = (ForeignKeyInfoSortedView)t;
            System.Collections.IList l = cf.List;
            if (!(l is LanneZo.Metadata.ForeignKeyInfoCollection)) return;

            LanneZo.Metadata.ForeignKeyInfoCollection cf2 = (LanneZo.Metadata.ForeignKeyInfoCollection)l;

            // Check that the list is empty
            if (cf2.Count > 0) return;

            // Get the Relationship node (parent)
            System.Windows.Forms.TreeNode ForeignRelationshipNode = ForeignKeyNode.Parent;
            // Get the Table node (grand parent)
            System.Windows.Forms.TreeNode TableNode = ForeignRelationshipNode.Parent;

            // The tree path is foreign-key node → "ForeignKeys" node → table node, so the
            // grandparent's text names the table and the selected node's text names the group.
            Global.Report.metadata.RemoveForeignKeys(TableNode.Text, ForeignKeyNode.Text);

            // Removing the node is posted rather than done here, so it runs from the message queue
            // after this handler has returned. WndProc receives the message and calls
            // OnDeleteHangingForeignKey.
            Common.User32.PostMessage(this.Handle, Global.WM_DeleteHangingForeignKey, System.IntPtr.Zero, System.IntPtr.Zero);
        }

        /// <summary>
        /// Runs once the posted message arrives. It repeats every check from
        /// OnForeignKeyListChanged, so it only removes the selected node when that node still holds
        /// an empty foreign-key list.
        /// </summary>
        private void OnDeleteHangingForeignKey()
        {
            System.Windows.Forms.TreeNode ForeignKeyNode = this.TreeView.SelectedNode;

            // Get the tag
            object t = ForeignKeyNode.Tag;
            if (!(t is ForeignKeyInfoSortedView)) return;

            // Get the ForeignKeyInfoCollection
            ForeignKeyInfoSortedView cf = (ForeignKeyInfoSortedView)t;
            System.Collections.IList l = cf.List;
            if (!(l is LanneZo.Metadata.ForeignKeyInfoCollection)) return;

            LanneZo.Metadata.ForeignKeyInfoCollection cf2 = (LanneZo.Metadata.ForeignKeyInfoCollection)l;

            // Check that the list is empty
            if (cf2.Count > 0) return;

            // Get the Relationship node (parent)
            System.Windows.Forms.TreeNode ForeignRelationshipNode = ForeignKeyNode.Parent;

            // Remove foreign key from tree view
            ForeignRelationshipNode.Nodes.Remove( ForeignKeyNode );
            // Select Relationship node
            this.TreeView.SelectedNode = ForeignRelationshipNode;
        }

        private void OnTreeViewSelect()
        {
            // Whatever the node carries is bound as-is. The grid picks the table style whose
            // mapping name matches, as registered by the Add…Style methods.
            object SelectedObject = this.TreeView.SelectedNode.Tag;

            this.DataGrid.SetDataBinding( SelectedObject, null );
        }
    }
}
