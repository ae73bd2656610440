/*
 * Makes the printer and page settings serializable so they can be saved and restored with a
 * report. CPrinterSettings stores only the printer name. It keeps that name on restore only if a
 * printer of that name is installed. CPageSettings stores paper, source, orientation, margins,
 * colour, the printer and the resolution as enum kinds with a version number. On restore it
 * matches each stored kind against the lists the restored printer offers. Errors in either
 * constructor or in GetObjectData are shown in a message box rather than thrown, which can leave a
 * partly filled object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Data;

namespace LanneZo.Report 
{
	#region CPrinterSettings
	//Used to get and set printer name.
	[Serializable()]
	public class CPrinterSettings :
		System.Drawing.Printing.PrinterSettings,
		System.Runtime.Serialization.ISerializable
	{
		public CPrinterSettings() {}

		/// <summary>
		/// Only the printer name is copied from the source; the other printer properties keep the
		/// values set by the parameterless base constructor.
		/// </summary>
		public CPrinterSettings( System.Drawing.Printing.PrinterSettings o)
		{
			this.PrinterName		 = o.PrinterName;
			Debug.Assert(this.IsValid);
		}
  
		#region ISerializable Members
		public CPrinterSettings( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				int iVersion = info.GetInt32("CPrinterSettingsVersion");
           
				string sPrinterName				= info.GetString("CPrinterSettingsPrinterName");

				System.Drawing.Printing.PrinterSettings.StringCollection sa = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
				// If no installed printer matches, for example when the saved printer has been
				// removed, PrinterName keeps its default.
				foreach( string v in sa )
				{
					if( v == sPrinterName)
						base.PrinterName = v;
				}
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.ToString() );
			}

		}

		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				info.AddValue("CPrinterSettingsVersion", 1);
				info.AddValue("CPrinterSettingsPrinterName",	 base.PrinterName);
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}
		#endregion
	}
	#endregion
}

namespace LanneZo.Report
{
	#region CPageSettings
	//Used to get and set printer settings.
	[Serializable()]
	public class CPageSettings :
		System.Drawing.Printing.PageSettings, 
		System.Runtime.Serialization.ISerializable
	{
		public CPageSettings() {}

		/// <summary>
		/// Margins and PrinterSettings are cloned, so later edits to the source object's margins or
		/// printer do not change this copy.
		/// </summary>
		public CPageSettings( System.Drawing.Printing.PageSettings o)
		{
			this.PaperSize		 = o.PaperSize;
			this.PaperSource	 = o.PaperSource;
			this.Landscape		 = o.Landscape;
			this.Margins		 = (System.Drawing.Printing.Margins) o.Margins.Clone();
			this.Color			 = o.Color;
			this.PrinterResolution = o.PrinterResolution;

			this.PrinterSettings = (System.Drawing.Printing.PrinterSettings) o.PrinterSettings.Clone();
		}
		
		/// <summary>
		/// The paper size, source and resolution are compared by Kind only. Two custom paper sizes
		/// with different dimensions therefore count as equal. An instance of a derived type is
		/// never equal to a plain CPageSettings.
		/// </summary>
		public virtual bool ValueEquals( CPageSettings o)
		{
			if( o == null)
				return false;

			if( this.GetType() != o.GetType())
				return false;

			if( this.PaperSize.Kind != o.PaperSize.Kind)
				return false;

			if( this.PaperSource.Kind != o.PaperSource.Kind)
				return false;

			if( this.Landscape != o.Landscape)
				return false;

			if( this.Margins.Left != o.Margins.Left)
				return false;

			if( this.Margins.Right != o.Margins.Right)
				return false;

			if( this.Margins.Top != o.Margins.Top)
				return false;

			if( this.Margins.Bottom != o.Margins.Bottom)
				return false;

			if( this.Color != o.Color)
				return false;

			if( this.PrinterResolution.Kind != o.PrinterResolution.Kind)
				return false;

			if( this.PrinterSettings.PrinterName != o.PrinterSettings.PrinterName)
				return false;
			
			return true;
		}

		#region ISerializable Members

		public CPageSettings( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				int iVersion = info.GetInt32("PageSettingsVersion");

				PaperKind papersizekind	 = (PaperKind) info.GetValue("PageSettingsPaperSizeKind", typeof(PaperKind));
				PaperSourceKind papersource	 = (PaperSourceKind) info.GetValue("PageSettingsPaperSourceKind", typeof(PaperSourceKind));

				base.Landscape		 = info.GetBoolean("PageSettingsLandscape");

				base.Margins.Left	 = info.GetInt32("PageSettingsMarginsLeft");
				base.Margins.Right	 = info.GetInt32("PageSettingsMarginsRight");
				base.Margins.Top	 = info.GetInt32("PageSettingsMarginsTop");
				base.Margins.Bottom  = info.GetInt32("PageSettingsMarginsBottom");

				// Version 1 data has no colour, printer or resolution entries, so those keep their
				// defaults. The paper lookups below then use the default printer's lists.
				if( iVersion >= 2)
				{
					base.Color			 = (bool) info.GetValue("PageSettingsColour", typeof(bool));
					base.PrinterSettings= (CPrinterSettings) info.GetValue("PageSettingsCPrinterSettings", typeof(CPrinterSettings));

					PrinterResolutionKind prkind = (PrinterResolutionKind) info.GetValue("PageSettingsPrinterResolutionKind", typeof(PrinterResolutionKind));
					// A Custom resolution cannot be found again from its kind alone, because only
					// the kind was saved, so it is left at the default.
					if( prkind != PrinterResolutionKind.Custom)
						foreach( PrinterResolution p in this.PrinterSettings.PrinterResolutions)
							if( p.Kind == prkind)
								this.PrinterResolution = p;
				}

				// The printer settings must be restored before these lookups, because the paper
				// size and source lists come from that printer. The loops do not break, so the
				// last matching entry wins; if nothing matches, the default stays.
				foreach( PaperSize p in base.PrinterSettings.PaperSizes)
					if( p.Kind == papersizekind)
						base.PaperSize = p;
				
				foreach( PaperSource p in base.PrinterSettings.PaperSources)
					if( p.Kind == papersource)
						base.PaperSource = p;
			}
			catch( System.Exception ex )
			{
				MessageBox.Show( ex.ToString() );
			}
		}

		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			try
			{
				// The version is written as 2 so that the reader knows the colour, printer and
				// resolution entries follow.
				info.AddValue("PageSettingsVersion", 2);
				info.AddValue("PageSettingsPaperSizeKind",	 base.PaperSize.Kind);

				info.AddValue("PageSettingsPaperSourceKind",		 base.PaperSource.Kind);

				info.AddValue("PageSettingsLandscape",	 base.Landscape);

				info.AddValue("PageSettingsMarginsLeft",	 base.Margins.Left);

				info.AddValue("PageSettingsMarginsRight",	 base.Margins.Right);
				
				info.AddValue("PageSettingsMarginsTop",	 base.Margins.Top);
				info.AddValue("PageSettingsMarginsBottom",	 base.Margins.Bottom);

				info.AddValue("PageSettingsColour",	 base.Color);

				// The printer is wrapped in CPrinterSettings so that its own GetObjectData runs
				// and only the name is stored.
				info.AddValue("PageSettingsCPrinterSettings",	 new CPrinterSettings( this.PrinterSettings));

				info.AddValue("PageSettingsPrinterResolutionKind",	 base.PrinterResolution.Kind);

			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}
		#endregion
	}
	#endregion
}

namespace LanneZo.Report
{
	#region NameSpace Documentation
	public class NamespaceDoc{}
	#endregion
}
