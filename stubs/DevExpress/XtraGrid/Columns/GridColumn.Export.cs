// Stand-in for DevExpress's GridColumn, its export side: display format, unbound type and best width.
using System;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
	public partial class GridColumn
	{
		public FormatInfo DisplayFormat { get; } = new FormatInfo();

		public UnboundColumnType UnboundType { get; set; }

		/// <summary>The width that shows the caption and the text of every data row, in the grid's font.</summary>
		public int GetBestWidth()
		{
			var view = View as GridView;
			var font = view?.GridControl?.Font ?? Control.DefaultFont;
			int width = TextRenderer.MeasureText(GetTextCaption(), font).Width;
			for (int r = 0; view != null && r < view.DataController.RowCount; r++)
				width = Math.Max(width, TextRenderer.MeasureText(view.GetExportText(r, this, view.GetExportValue(r, this)) ?? string.Empty, font).Width);
			return width + 10;
		}
	}
}
