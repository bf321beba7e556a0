// Stand-in for DevExpress.XtraEditors.Popup.LookUpRowInfo: one visible row of a lookup popup.
using System.Drawing;

namespace DevExpress.XtraEditors.Popup
{
	public class LookUpRowInfo
	{
		internal LookUpRowInfo(int rowIndex, Rectangle bounds, string[] recordStrings)
		{
			RowIndex = rowIndex;
			Bounds = bounds;
			RecordStrings = recordStrings;
		}

		/// <summary>The row's index in the data source.</summary>
		public int RowIndex { get; }

		public Rectangle Bounds { get; }

		/// <summary>The row's text in each column.</summary>
		public string[] RecordStrings { get; }
	}
}
