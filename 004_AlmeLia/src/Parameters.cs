namespace AlmeLia
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using Tree;
	using LanneZo.Where;

	public class Parameters
	{
		static ArrayList aLastParameters = null;

		// return pseudo static class value
		public static ArrayList GetParameters( LanneZo.Report.CReport report )
		{
			// set global
			Global.Report = report;
			// CDialog and CLine read the report through Global.Report, so it must be set before
			// the dialog is built and cleared afterwards.
			Parameters p = new Parameters();
			ArrayList a = p.GetParameters();
			Global.Report = null;
			return a;
		}

		// make it a pseudo static class
		private Parameters() {}

		// get the parameters
		private ArrayList GetParameters()
		{
			// parse for parameters
			ArrayList aParameters = ParseForParameters();

			// With no "?" conditions, no dialog is shown and the remembered list is kept.
			if( aParameters.Count == 0 )
				return aParameters;

			// select parameters
			bool bSelected = SelectParameters( aParameters, aLastParameters );
			// Stored whatever the dialog result, so the next call seeds its defaults from these
			// choices.
			aLastParameters = aParameters;
			// A cancel, or a value that does not convert, leaves the where tree as it is and
			// returns null, so the caller can stop the print.
			if( ! bSelected )
				return null;

			// set data items
			SetParameters( aParameters );

			return aParameters;
		}

		// parse report for parameters
		private ArrayList ParseForParameters()
		{
			ArrayList aParameters = new ArrayList();

			WhereTree wTree = Global.Report.WhereTree;

			// find all items in Where clause that are parameterised
			foreach( object o in wTree )
			{
				// check for each location within tree
				if( o is WhereItem )
				{
					WhereItem wi = o as WhereItem;
					// Only template columns compared with the literal "?" count. IsNull and
					// IsNotNull take no right-hand value, so they are skipped even when marked.
					if( wi.lhs.Mode == WhereItemItem.EMode.field
							&& wi.Function != WhereItem.EFunction.isnull
							&& wi.Function != WhereItem.EFunction.isnotnull
							&& wi.rhs.Mode == WhereItemItem.EMode.text
							&& wi.rhs.Text == "?" )
					{
						aParameters.Add( new Parameter( wi ) );
					}
				}
			}

			return aParameters;
		}

		// check if parameter list is the same as previously (so we can copy data over)
		private bool ParametersAreEqual( ArrayList a, ArrayList b )
		{
			// Lists match only position by position, so the same parameters in a different order
			// count as different.
			if( a.Count != b.Count )
				return false;
			for( int i = 0; i < a.Count; i++ )
			{
				Parameter p = a[i] as Parameter;
				Parameter q = b[i] as Parameter;
				if( ! p.IsSameParameter( q ) )
					return false;
			}
			return true;
		}

		// copy data from previous parameters list to new parameter list
		private void CopyDataFrom( ArrayList from, ArrayList to )
		{
			if( ! ParametersAreEqual( from, to ) )
				return;
			for( int i = 0; i < from.Count; i++ )
			{
				Parameter f = from[i] as Parameter;
				Parameter t = to[i] as Parameter;
				t.Data = f.Data;
			}
		}

		// enable user to select parameters
		private bool SelectParameters( ArrayList aParameters, ArrayList aLastParameters )
		{
			CDialog	dlg = new CDialog( aParameters, aLastParameters );
			return dlg.ShowDialog() == DialogResult.OK;
		}

		// set data items of parameters
		private void SetParameters( ArrayList aParameters )
		{
			// set data items
			foreach( Parameter p in aParameters )
				p.SetFromData();
		}
	}

	// class to hold information on parameters
	public class Parameter
	{
		public WhereItem WhereItem = null;
		/// <summary>
		/// Null until the dialog closes and SetData runs.
		/// </summary>
		public object Data = null;
		
		public Parameter( WhereItem WhereItem )
		{
			this.WhereItem = WhereItem;
		}

		// check if they refer to the same parameters
		public bool IsSameParameter( Parameter o )
		{
			// Compares the function and the left side's mode, table and field only. The right side
			// is ignored, so a "?" item and an item already given a value still match.
			if( WhereItem.Function != o.WhereItem.Function )
				return false;
			WhereItemItem w = WhereItem.lhs, x = o.WhereItem.lhs;
			if( w.Mode != x.Mode )
				return false;
			if( w.Table != x.Table )
				return false;
			if( w.Field != x.Field )
				return false;
			return true;
		}

		// change parameter item to value item
		public void SetFromData()
		{
			// Overwrites the "?" in the report's where tree, so a later parse of the same tree
			// finds no parameter.
			WhereItem.rhs.Mode = WhereItemItem.EMode.data;
			WhereItem.rhs.Data = Data;
		}
	}

	// implement dialog for user to work with
	class CDialog : Form
	{
		ArrayList aLines = new ArrayList();

		System.Windows.Forms.Button ButtonOK = null;

		public CDialog( ArrayList aParameters, ArrayList aLastParameters )
		{
			SuspendLayout();

			int iTabOrder = 0;
              // Rows are 32 pixels apart from y=16. With three parameters, OK sits at y=112 and
              // the client height is 144.
              int y = 16;

			foreach( Parameter p in aParameters )
			{
                    CLine	l = new CLine( p );
				aLines.Add( l );
				l.CreateControls( this, y, ref iTabOrder );
                    Controls.Add(l.LabelField);
                    Controls.Add(l.LabelOperator);
                    Controls.Add(l.ComboBoxData);
				y += 32;
			}

			ButtonOK = new System.Windows.Forms.Button();
			ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			ButtonOK.Location = new System.Drawing.Point( 357, y );
			ButtonOK.Name = "ButtonOK";
			ButtonOK.TabIndex = iTabOrder;
			ButtonOK.Text = "OK";
			Controls.Add( ButtonOK );
			AcceptButton = this.ButtonOK;

			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			// 448 = 16 margin + 128 label + 32 operator + 256 combo + 16 margin.
			ClientSize = new System.Drawing.Size(428 + 20, y + 32);

			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			Name = "CDialog";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Select Parameters";

			// Values are converted on close. A failed entry turns the result into Cancel but does
			// not stop the close.
			Closed += new System.EventHandler(OnClosed);

			ResumeLayout(true);

			Cursor = System.Windows.Forms.Cursors.WaitCursor;

			// fill in combo boxes
			OleDbConnection connection = new OleDbConnection( Global.Report.sConnection );
			// One connection serves every line's query, and the combos are filled before the form
			// is shown.
			connection.Open();
			try
			{
				foreach( CLine l in aLines )
				{
					l.FillComboBox( connection );
					// Defaults are applied after filling, because filling clears the items and the
					// selection.
					l.SetDefault( aLastParameters );
				}
			}
			finally
			{
				connection.Close();
			}

			Cursor = System.Windows.Forms.Cursors.Default;
		}

		// set parameters
		private void OnClosed( object sender, System.EventArgs e )
		{
			foreach( CLine l in aLines )
				if( ! l.SetData() )
					DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		class CLine
		{
			private Parameter Parameter = null;

			public System.Windows.Forms.Label LabelField = null;
			public System.Windows.Forms.Label LabelOperator = null;
			public System.Windows.Forms.ComboBox ComboBoxData = null;

			public CLine( Parameter parameter )
			{
				Parameter = parameter;
			}

			public void CreateControls( System.Windows.Forms.Form Form, int y, ref int iTabOrder )
			{
				int	x = 16;

				LabelField = new System.Windows.Forms.Label();
				LabelField.Location = new System.Drawing.Point( x, y );
				LabelField.Name = "LabelField";
				LabelField.Size = new System.Drawing.Size( 128, 23 );
				// Labels take tab indexes too, so each row uses three and OK gets the next one.
				LabelField.TabIndex = iTabOrder++;
				LabelField.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				LabelField.Text = Parameter.WhereItem.lhs.ToString();
				x += LabelField.Size.Width;

				LabelOperator = new System.Windows.Forms.Label();
				LabelOperator.Location = new System.Drawing.Point( x, y );
				LabelOperator.Name = "LabelOperator";
				LabelOperator.Size = new System.Drawing.Size( 32, 23 );
				LabelOperator.TabIndex = iTabOrder++;
				LabelOperator.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                    switch (Parameter.WhereItem.Function)
                    {
                        case WhereItem.EFunction.equals: LabelOperator.Text = "="; break;
                        case WhereItem.EFunction.notequals: LabelOperator.Text = "<>"; break;
                        case WhereItem.EFunction.greaterthan: LabelOperator.Text = ">"; break;
                        case WhereItem.EFunction.greaterthanorequals: LabelOperator.Text = ">="; break;
                        case WhereItem.EFunction.lessthan: LabelOperator.Text = "<"; break;
                        case WhereItem.EFunction.lessthanorequals: LabelOperator.Text = "<="; break;
                        case WhereItem.EFunction.like: LabelOperator.Text = "LIKE"; break;
                        case WhereItem.EFunction.isnull: LabelOperator.Text = "Is Null"; break;
                        case WhereItem.EFunction.isnotnull: LabelOperator.Text = "Is Not Null"; break;
                        case WhereItem.EFunction.none: LabelOperator.Text = ""; break;
                    }
                    x += LabelOperator.Size.Width;

				ComboBoxData = new System.Windows.Forms.ComboBox();
				ComboBoxData.Location = new System.Drawing.Point( x, y );
				ComboBoxData.Name = "ComboBoxData";
				ComboBoxData.Size = new System.Drawing.Size( 256, 21 );
				ComboBoxData.TabIndex = iTabOrder++;
				ComboBoxData.Text = "ComboBoxData";
			}

			// escape closing brackets in a bracketed identifier
			private static string QuoteName( string name )
			{
				// Doubling ] keeps a name such as a]b inside its brackets as [a]]b].
				return name == null ? null : name.Replace( "]", "]]" );
			}
				
			// fill combo box with data from data base
			public void FillComboBox( System.Data.OleDb.OleDbConnection connection )
			{
				System.Data.OleDb.OleDbCommand command = connection.CreateCommand();
				// Lists each distinct value of the column in sorted order, so the user can pick
				// from existing data.
				command.CommandText =
					"SELECT DISTINCT [" + QuoteName( Parameter.WhereItem.lhs.Field )
                    + "] FROM [" + QuoteName( Parameter.WhereItem.lhs.Table )
					+ "] ORDER BY [" + QuoteName( Parameter.WhereItem.lhs.Field ) + "];";
                System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
				ComboBoxData.BeginUpdate();
				ComboBoxData.Items.Clear();
				while( reader.Read() == true )
					ComboBoxData.Items.Add( new CListData( reader.GetValue( 0 ) ) );
				// The first value is preselected, and an empty result leaves the box blank.
				if( ComboBoxData.Items.Count > 0 )
					ComboBoxData.SelectedIndex = 0;
				ComboBoxData.EndUpdate();
				reader.Close();
			}

			// set parameters from last parameters used
			public void SetDefault( ArrayList aLastParameters )
			{
				if( aLastParameters == null )
					return;
				foreach( Parameter p in aLastParameters )
				{
					// A parameter whose value did not convert has no Data to offer.
					if( p.IsSameParameter( Parameter ) && p.Data != null )
					{
						// Deselecting first lets the previous value show as free text even when it
						// is not in the list. If several remembered parameters match, the last one
						// wins.
						ComboBoxData.SelectedIndex = -1;
						ComboBoxData.Text = p.Data.ToString();
					}
				}
			}

			// set value for parameter
			public bool SetData()
			{
				// A listed item keeps the value and type read from the database. Typed text is
				// converted below.
				if( ComboBoxData.SelectedItem != null )
				{
					Parameter.Data = ( ComboBoxData.SelectedItem as CListData ).oData;
					return true;
				}

				// get type of column and convert typed value of combo box
				Type type = Global.Report.metadata.GetTypeOfColumn(
							Parameter.WhereItem.lhs.Table
							, Parameter.WhereItem.lhs.Field );

				// String columns take the text exactly as typed, including empty text.
				if( type == typeof( string ) )
				{
					Parameter.Data = ComboBoxData.Text;
					return true;
				}

				try
				{
					// Converts the typed text to the column type, e.g. "42" becomes an Int32 for
					// an integer column. Text that does not convert (bad format, out of range, or a
					// column type that takes no text) shows a message and reports failure.
					Parameter.Data = System.Convert.ChangeType( ComboBoxData.Text, type );
				}
				catch( Exception e ) when( e is FormatException || e is OverflowException || e is InvalidCastException )
				{
					MessageBox.Show( "\"" + ComboBoxData.Text + "\" is not a valid " + type.Name );
					return false;
				}
				return true;
			}

			private class CListData
			{
				public object oData = null;
				public CListData( object o ) { oData = o; }
				/// <summary>
				/// The combo shows the value's text, while oData keeps the original typed value.
				/// </summary>
				public override string ToString() { return oData.ToString(); }
			}
		}
	}
}
