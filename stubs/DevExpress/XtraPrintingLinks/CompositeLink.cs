// Stand-in for DevExpress's DevExpress.XtraPrintingLinks.CompositeLink: a link made of other links drawn one
// under another, optionally each on its own page.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraPrintingLinks
{
	public class CompositeLink : LinkBase
	{
		private bool pagePerLink;

		public CompositeLink(PrintingSystem printingSystem) : base(printingSystem)
		{
		}

		public List<LinkBase> Links { get; } = new List<LinkBase>();

		/// <summary>Builds the document with each link starting a new page.</summary>
		public void CreatePageForEachLink()
		{
			pagePerLink = true;
			CreateDocument();
		}

		public override void CreateDocument(bool buildPagesInBackground)
		{
			PrintingSystem.BeginDocument(Landscape, Margins);
			foreach (var link in Links)
			{
				if (pagePerLink)
					PrintingSystem.NewPage();
				AddLink(link, 0);
			}
		}

		public override void AddSubreport(PointF offset)
		{
			foreach (var link in Links)
				AddLink(link, offset.X);
		}

		/// <summary>The link draws into this link's document, under what is already there.</summary>
		private void AddLink(LinkBase link, float x)
		{
			link.PrintingSystem = PrintingSystem;
			link.AddSubreport(new PointF(x, PrintingSystem.Bottom));
		}
	}
}
