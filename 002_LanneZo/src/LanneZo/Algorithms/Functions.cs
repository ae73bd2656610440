/*
 * Holds the state objects that the report printing code passes around. CHashTableData keeps
 * per-level counts, nulls, minimums, maximums and sums for one alias. ReportProperties tracks
 * header and footer depth and the stop flags for a print run. Three argument classes each wrap one
 * PrintEventArgs. CFormatSection and CFormatControl extend CFormatBase, which takes a snapshot of
 * a CSection's flags, position and colour for one page; a handler can then set bPrint,
 * bPrintBackground or backColour on the snapshot.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using LanneZo.Report;

namespace LanneZo.Algorithms
{
	#region NameSpace Documentation
	public class NamespaceDoc{}
	#endregion

	#region CHashTableData
	/// <summary>
	/// Each of the five arrays has one slot per level, so every index runs from 0 to iLevelCount -
	/// 1 and is shared across the arrays for the same level.
	/// </summary>
	public class CHashTableData
	{
		public string   sAlias				= null;
		public bool		bIsAlgorithm		= false;
		public object	oData				= null;	

		public int		iLevelCount			= 0;

		/// <summary>
		/// Per level, iaCountData and iaCountNull hold separate tallies, so a level with three
		/// values and one null would read 3 and 1.
		/// </summary>
		public int[]	iaCountData			= null;
		public int[]	iaCountNull			= null;
		/// <summary>
		/// Minimum and maximum start as null, meaning no value has been seen yet for that level.
		/// </summary>
		public object[] oaMinimum			= null;
		public object[] oaMaximum			= null;
		public object[]	oaSum				= null;

		/// <summary>
		/// An iLevelCount of 0 gives empty arrays and skips the loop; a negative count makes the
		/// array allocation throw OverflowException before any slot is set.
		/// </summary>
		internal CHashTableData( string sAlias, bool bIsAlgorithm, int iLevelCount,System.Type type)
		{
			this.sAlias				= sAlias;
			this.bIsAlgorithm		= bIsAlgorithm;

			this.iLevelCount		= iLevelCount;

			iaCountData				= new int[iLevelCount];
			iaCountNull				= new int[iLevelCount];
			oaMinimum				= new object[iLevelCount];
			oaMaximum				= new object[iLevelCount];
			oaSum					= new object[iLevelCount];

			for( int i = 0; i < iLevelCount; i ++)
			{
				iaCountData[i]		= 0;
				iaCountNull[i]		= 0;
				oaMinimum[i]		= null;
				oaMaximum[i]		= null;
				// The slot is passed by ref so AggregateObject can store a starting sum chosen
				// from the given type; the loop makes this call once per level.
				AggregateObject.SetZero(type, ref oaSum[i]);
			}
	
		}
	}
	#endregion // CHashTableData
}

namespace LanneZo.Algorithms
{
	#region ReportProperties
	public class ReportProperties
	{
		public LanneZo.Report.CReport report				= null;

		//number of pages required to hold header and footer.
		public int			iMaxHeaderFooterLevel			= -1;

		//current depth header or footer.
		public int			iCurrentMaxHeaderLevel			= -1;
		public int  		iCurrentMaxFooterLevel			= -1;
			
		/// <summary>
		/// These flags are public and mutable and start false; the constructor sets nothing.
		/// </summary>
		public bool			bLastRecord						= false;
		public bool			bStopPrint						= false;

		internal ReportProperties()
		{
		}

	}
	#endregion //Report Properties
}

namespace LanneZo.Algorithms
{
	#region OnSetConnectionArgs
	public class OnSetConnectionArgs
	{
		public System.Drawing.Printing.PrintEventArgs	  pea		   = null;

		/// <summary>
		/// The wrapper keeps a reference to the caller's PrintEventArgs, so a change through pea,
		/// such as setting Cancel, is made on that same object.
		/// </summary>
		internal OnSetConnectionArgs( System.Drawing.Printing.PrintEventArgs e){ pea = e;}

	}
	#endregion
}

namespace LanneZo.Algorithms
{
	#region OnBeginPrintArgs
	public class OnBeginPrintArgs
	{
		public System.Drawing.Printing.PrintEventArgs	  pea		   = null;

		internal OnBeginPrintArgs( System.Drawing.Printing.PrintEventArgs e){ pea = e;}

	}
	#endregion
}

namespace LanneZo.Algorithms
{
	#region OnEndPrintArgs
	public class OnEndPrintArgs
	{
		public System.Drawing.Printing.PrintEventArgs	  pea		   = null;

		internal OnEndPrintArgs( System.Drawing.Printing.PrintEventArgs e){ pea = e;}

	}	
	#endregion
}

namespace LanneZo.Algorithms
{
	#region CFormatBase
	public class CFormatBase
	{
		public int				 iPage   		= 0;

		public bool				 bHeader 		= false;
		public bool 			 bDetails 		= false;
		public bool 			 bFooter 		= false;
		public bool		 		 bPageHeaderFooter = false;
		public bool				 bReportHeaderFooter = false;

		public int				 iCurrentHeaderLevel = -1;
		public int				 iCurrentFooterLevel = -1;

		public System.Drawing.Printing.PrintPageEventArgs ppea = null;

		public bool				 bTopOfPage		= false;
		public int				 iSectionY		= 0;
		public int				 iSectionHeight = 0;

		public	bool			 bPrint			= true;
		public	bool			 bPrintBackground = true;
		public  System.Drawing.Color backColour = Color.White;

		/// <summary>
		/// The section must not be null, because its flags and colour are read here. The values are
		/// copied, so later changes to the section do not reach an instance that already exists.
		/// </summary>
		internal CFormatBase(int iPage, LanneZo.Report.CSection section, int iSectionY, int iSectionHeight, int iCurrentHeaderLevel, int iCurrentFooterLevel, System.Drawing.Printing.PrintPageEventArgs ppea, bool bTopOfPage)
		{
			this.iPage			 = iPage;
			bHeader				 = section.bHeader;
			bDetails			 = section.bDetails;
			bFooter				 = section.bFooter;
			bPageHeaderFooter	 = section.bPageHeaderFooter;
			bReportHeaderFooter	 = section.bReportHeaderFooter;

			this.iCurrentHeaderLevel = iCurrentHeaderLevel;
			this.iCurrentFooterLevel = iCurrentFooterLevel;

			this.ppea					= ppea;

			this.bTopOfPage				= bTopOfPage;
			this.iSectionY				= iSectionY;
			this.iSectionHeight			= iSectionHeight;

			// Every instance starts out printable with its background drawn, whatever the section
			// holds; a format handler may then clear either flag.
			bPrint						= true;
			bPrintBackground			= true;
			backColour					= section.backColour;
		}
	}
	#endregion
}


namespace LanneZo.Algorithms
{
	#region CFormatSection
	public class CFormatSection : CFormatBase
	{
		public LanneZo.Report.CSection		   section		    = null;

		public bool				 bPageBreakBefore	= false;
		public bool				 bPageBreakAfter	= false;
		public bool				 bDontPrintFirstRecord = false;
		public bool				 bDontPrintLastRecord = false;
		
		public int				 iMaxY				= 0;


		/// <summary>
		/// Unlike CFormatControl, the section height comes from section.iHeight rather than from
		/// the caller.
		/// </summary>
		internal CFormatSection(int iPage, LanneZo.Report.CSection section, int iSectionY, int iCurrentHeaderLevel, int iCurrentFooterLevel, System.Drawing.Printing.PrintPageEventArgs ppea, bool bTopOfPage, int iMaxY) 
			: base(iPage, section, iSectionY, section.iHeight, iCurrentHeaderLevel, iCurrentFooterLevel, ppea, bTopOfPage)
		{
			this.section		= section;
			bPageBreakBefore	= section.bPageBreakBefore;
			bPageBreakAfter		= section.bPageBreakAfter;
			bDontPrintFirstRecord = section.bDontPrintFirstRecord;
			bDontPrintLastRecord  = section.bDontPrintLastRecord;
			this.iMaxY			= iMaxY;
		}

	}
	#endregion // CFormatSection
}

namespace LanneZo.Algorithms
{
	#region CFormatControl
	public class CFormatControl : CFormatBase
	{
		public System.Drawing.Point ptControlLocation;	
		public System.Drawing.Size	sizeControl;
		
		public System.Drawing.Point ptLineStart;
		public System.Drawing.Point ptLineEnd;

		public LanneZo.Controls.CControlBase	control = null;

		public string		sText			=	"";

		public System.Drawing.Color 		 foreColour		= Color.Black;
		public int							 iLineWidth		= 1;
		/// <summary>
		/// A default-constructed DashStyle is the enum's zero value, DashStyle.Solid.
		/// </summary>
		public System.Drawing.Drawing2D.DashStyle lineDashStyle = new System.Drawing.Drawing2D.DashStyle();

		/// <summary>
		/// Each control snapshot gets its own StringFormat, so a change to alignment on one does
		/// not affect another; font stays null until the caller sets it.
		/// </summary>
		public StringFormat					 stringFormat	= new StringFormat();

		public CFont						 font			= null;

		/// <summary>
		/// The caller supplies the section height and the text; the location, size, line points and
		/// control are left for the caller to fill in.
		/// </summary>
		internal CFormatControl(int iPage, LanneZo.Report.CSection section, int iSectionY, int iSectionHeight, int iCurrentHeaderLevel, int iCurrentFooterLevel, System.Drawing.Printing.PrintPageEventArgs ppea, bool bTopOfPage, string sText) 
			: base(iPage, section, iSectionY, iSectionHeight, iCurrentHeaderLevel, iCurrentFooterLevel, ppea, bTopOfPage)
		{
			this.sText = sText;
		}
	}
	#endregion // CFormatControl
}
