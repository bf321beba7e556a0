using DevExpress.XtraGrid;

namespace Brarovo.Windows.Forms.Controls.BrarovoGrid
{
	/// <summary>
	/// The application's grid control. With UseFieldChooser a right click on the column panel is
	/// left to the grid's field chooser.
	/// </summary>
	public class BrarovoGrid : GridControl
	{
		public bool UseFieldChooser { get; set; }
	}
}
