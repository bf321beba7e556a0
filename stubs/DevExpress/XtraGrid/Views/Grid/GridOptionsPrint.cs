// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Grid.GridOptionsPrint: how a grid view prints and exports.
namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridOptionsPrint
	{
		/// <summary>Only the selected data rows and their group rows are printed.</summary>
		public bool PrintSelectedRowsOnly { get; set; }

		/// <summary>The columns are stretched or shrunk to the page width.</summary>
		public bool AutoWidth { get; set; } = true;

		public bool ExpandAllDetails { get; set; }

		public bool PrintDetails { get; set; }

		public bool PrintHorzLines { get; set; } = true;

		public bool PrintVertLines { get; set; } = true;

		public bool ShowPrintExportProgress { get; set; } = true;

		public bool UsePrintStyles { get; set; } = true;
	}
}
