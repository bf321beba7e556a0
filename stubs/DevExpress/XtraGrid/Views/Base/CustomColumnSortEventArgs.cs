// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs: the handler type of a
// view's custom sort; the stand-in sorts only by the grouped columns and keeps the handlers for the export.
using System;

namespace DevExpress.XtraGrid.Views.Base
{
	public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

	public class CustomColumnSortEventArgs : EventArgs
	{
	}
}
