// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs: the handler type of custom cell drawing.
using System;

namespace DevExpress.XtraGrid.Views.Base
{
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

	public class RowCellCustomDrawEventArgs : EventArgs
	{
	}
}
