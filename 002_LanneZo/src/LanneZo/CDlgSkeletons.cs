using System;
using System.Windows.Forms;
using LanneZo.Algorithms;
using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	// SKELETON (issue 4 replaces it with the eight real dialogs, one file each).
	internal class CDlgFormat : Form { public string sFormat = ""; public CDlgFormat( Type t ) {} }
	internal class CDlgEditText : Form { public string text = ""; public CDlgEditText( string s ) { text = s; } }
	internal class CDlgExtraTable : Form { public string sTable = ""; public CDlgExtraTable( CMetadata m, string s ) { sTable = s; } }
	internal class CDlgExtraField : Form { public CDlgExtraField( CMetadata m, CExtraField f ) {} }
	internal class CDlgAlgorithmReferences : Form { public CDlgAlgorithmReferences( CAlgorithms a ) {} }
	internal class CDlgAlgorithmsInsertVariable : Form { public CDlgAlgorithmsInsertVariable( CReport r, CAlgorithms a, CInsertVariable v ) {} }
	internal class CDlgAlgorithmsInsertAlgorithmData : Form { public string sReturnType = ""; public string sAlgorithmName = ""; }
	internal class CDlgAlgorithmsInsertAlgorithmFormat : Form { public string sAlgorithmName = ""; public CDlgAlgorithmsInsertAlgorithmFormat( string s ) {} }
}
