// Stand-in for DevExpress's DevExpress.XtraPrinting.PrintableComponentLink: a link that prints a printable control.
namespace DevExpress.XtraPrinting
{
	public class PrintableComponentLink : LinkBase
	{
		public PrintableComponentLink(PrintingSystem printingSystem) : base(printingSystem)
		{
		}

		public IPrintable Component { get; set; }

		internal override void CreateDetail(BrickGraphics graph)
		{
			Component?.CreateArea("DetailArea", graph);
		}
	}
}
