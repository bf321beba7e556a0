// Stand-in for DevExpress's GridControl, its export side: the grid prints its main view.
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid
{
	public partial class GridControl : IPrintable
	{
		void IPrintable.CreateArea(string areaName, BrickGraphics graph)
		{
			(MainView as GridView)?.Print(graph);
		}
	}
}
