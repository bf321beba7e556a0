// Stand-in for DevExpress's DevExpress.XtraPrinting.Link: a link whose content its CreateDetailArea handlers draw.
namespace DevExpress.XtraPrinting
{
	public class Link : LinkBase
	{
		public Link()
		{
		}

		public Link(PrintingSystem printingSystem) : base(printingSystem)
		{
		}

		public event CreateAreaEventHandler CreateDetailArea;

		internal override void CreateDetail(BrickGraphics graph)
		{
			CreateDetailArea?.Invoke(this, new CreateAreaEventArgs(graph));
		}
	}
}
