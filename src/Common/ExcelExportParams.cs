using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;

namespace Brarovo.UI.Common
{
	/// <summary>What to export to Excel and how.</summary>
	public class ExcelExportParams
	{
		/// <summary>The printable control to export: a grid, or any other control for the default export.</summary>
		public IPrintable DataSource { get; set; }

		/// <summary>One entry per sheet; null exports the control's own rows.</summary>
		public IEnumerable<ExcelSheetInfo> Sheets { get; set; }

		/// <summary>Keeps only the rows it is true for; null keeps all.</summary>
		public Func<object, bool> Filter { get; set; }

		public string Header { get; set; }

		public IList<string> HeaderDetails { get; set; } = new List<string>();

		/// <summary>The target file; null gives a name after the current tab in the temp folder.</summary>
		public string FileName { get; set; }

		public IWin32Window Owner { get; set; }

		public bool ShowProgressForm { get; set; } = true;

		/// <summary>Grids exported after the main one, into the same workbook.</summary>
		public IEnumerable<GridView> AdditionalDataSources { get; set; }

		public bool HasAdditionalDataSources => AdditionalDataSources != null && AdditionalDataSources.Any();

		public IEnumerable<IWorkbookPostProcessor> AdditionalProcessors { get; set; }

		public bool ExportToXlsx { get; set; }

		/// <summary>Cells get the text shown in the grid instead of the values.</summary>
		public bool TextExportMode { get; set; }

		/// <summary>Exports a grid as a printed document, as for any other control.</summary>
		public bool UseDefaultExport { get; set; }

		public bool AutoFitColumns { get; set; }

		public string GetHeader() => Header ?? string.Empty;

		public string GetFileName()
		{
			if (!string.IsNullOrEmpty(FileName))
				return FileName;
			var fileName = ExcelExportHelper.GetExportFileName();
			return ExportToXlsx ? Path.ChangeExtension(fileName, ".xlsx") : fileName;
		}
	}
}
