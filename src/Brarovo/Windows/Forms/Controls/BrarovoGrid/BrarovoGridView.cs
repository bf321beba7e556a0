using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Windows.Forms.Controls.BrarovoGrid
{
	/// <summary>
	/// The application's grid view, with switches for copying, cutting and pasting cells.
	/// </summary>
	public class BrarovoGridView : GridView
	{
		public bool AllowCopy { get; set; } = true;

		public bool AllowCut { get; set; } = true;

		public bool AllowPaste { get; set; } = true;
	}
}
