// Stand-in for DevExpress's DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs: asks for the value of an unbound column in a row.
using System;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
	public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

	public class CustomColumnDataEventArgs : EventArgs
	{
		public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row)
		{
			Column = column;
			ListSourceRowIndex = listSourceRowIndex;
			Row = row;
		}

		public GridColumn Column { get; }

		public int ListSourceRowIndex { get; }

		public object Row { get; }

		public object Value { get; set; }
	}
}
