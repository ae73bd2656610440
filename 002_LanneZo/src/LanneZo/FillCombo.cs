/*
 * Loads WinForms combo boxes with table names, column names, algorithm method names and section
 * levels taken from a metadata or report object. FillFields on a report sends the two algorithm
 * pseudo-table names to the compiled algorithm sets and any other name to the metadata columns.
 * AddAlgorithms and FillLevels only append; the other helpers clear the list first.
 */
using System.Collections.Specialized;
using System.Windows.Forms;

using LanneZo.Metadata;
using LanneZo.Report;

namespace LanneZo
{
	class FillCombo
	{
		public static void	FillTables(CMetadata metadata, ComboBox comboTables)
		{
			comboTables.Items.Clear();
			TableItemDictionary	ht = metadata.Tables;
			foreach (TableItem t in ht.Values)
				comboTables.Items.Add(t.Name);
		}

		public static void	AddAlgorithms(CReport report, ComboBox comboTables)
		{
			comboTables.Items.Add(CCSharpAlgorithms.sTable);
			comboTables.Items.Add(CVBasicAlgorithms.sTable);
		}

		public static void	FillFields(CReport report, string sTable, ComboBox comboFields)
		{
			comboFields.Items.Clear();
			if (sTable == CCSharpAlgorithms.sTable)
				FillFields(report.CSharpAlgorithms, comboFields);
			else if (sTable == CVBasicAlgorithms.sTable)
				FillFields(report.VBasicAlgorithms, comboFields);
			else
				FillFields(report.metadata, sTable, comboFields);
		}

		public static void	FillFields(CMetadata metadata, string sTable, ComboBox comboFields)
		{
			comboFields.Items.Clear();
			ColumnInfoCollection	columns = metadata.GetColumns(sTable);
			// A table with no column information leaves the list cleared and empty.
			if (columns == null)
				return;
			foreach (ColumnInfo c in columns)
				comboFields.Items.Add(c.ColumnName);
		}

		public static void	FillFields(CAlgorithms algorithms, ComboBox comboFields)
		{
			comboFields.Items.Clear();
			// A failed compile leaves the list empty.
			if (!algorithms.Compile(true))
				return;
			StringCollection	algorithmNames = algorithms.DataAlgorithms;
			foreach (string s in algorithmNames)
				comboFields.Items.Add(s);
		}

		public static void	FillFormatControlAlgorithms(CAlgorithms algorithms, ComboBox comboFormatControlAlgorithms)
		{
			comboFormatControlAlgorithms.Items.Clear();
			comboFormatControlAlgorithms.Items.Add("<none>");
			comboFormatControlAlgorithms.SelectedIndex = 0;
			string[]	formatControlAlgorithmNames = algorithms.saGetFormatControlMethods();
			foreach (string s in formatControlAlgorithmNames)
				comboFormatControlAlgorithms.Items.Add(s);
		}

		public static void	FillFormatSectionAlgorithms(CAlgorithms algorithms, ComboBox comboFormatSectionAlgorithms)
		{
			comboFormatSectionAlgorithms.Items.Clear();
			comboFormatSectionAlgorithms.Items.Add("<none>");
			comboFormatSectionAlgorithms.SelectedIndex = 0;
			string[]	formatSectionAlgorithmNames = algorithms.saGetFormatSectionMethods();
			foreach (string s in formatSectionAlgorithmNames)
				comboFormatSectionAlgorithms.Items.Add(s);
		}

		public static void	FillLevels(CReport report, ComboBox comboLevels)
		{
			int	nLevels = 0;
			// Items are numbered from 0 in section-pair order, and a final Total entry takes the
			// next number; two pairs give "0: A.x", "1: B.y", "2: Total".
			foreach (CSectionPair sp in report.SectionPairs)
				comboLevels.Items.Add(nLevels++ +": "+sp.sTable+"."+sp.sField);
			comboLevels.Items.Add(nLevels+": Total");
		}
	}
}
