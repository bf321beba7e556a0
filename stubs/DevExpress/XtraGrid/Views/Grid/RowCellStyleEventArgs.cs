// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs: the handler type of a
// view's cell styling; the stand-in's export writes no cell styles and keeps the handlers for the export.
using System;

namespace DevExpress.XtraGrid.Views.Grid
{
	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

	public class RowCellStyleEventArgs : EventArgs
	{
	}
}
