// Stand-in for DevExpress.XtraGrid.Views.Grid.GridViewAppearances: the appearances a grid view draws with.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridViewAppearances
	{
		public AppearanceObject FocusedCell { get; } = new AppearanceObject();
	}
}
