// Stand-in for DevExpress's DevExpress.XtraPrinting.IPrintable: a control that draws itself into a printing document.
namespace DevExpress.XtraPrinting
{
	public interface IPrintable
	{
		/// <summary>Draws the control's content as bricks into the graph.</summary>
		void CreateArea(string areaName, BrickGraphics graph);
	}
}
