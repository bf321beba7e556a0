// Stand-in for DevExpress's DevExpress.XtraPrinting.LinkBase: builds its content into a printing system's
// document and exports that document.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting
{
	public class LinkBase : Component
	{
		public LinkBase()
		{
		}

		public LinkBase(PrintingSystem printingSystem)
		{
			PrintingSystem = printingSystem;
		}

		public PrintingSystem PrintingSystem { get; set; }

		public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);

		public bool Landscape { get; set; }

		public void CreateDocument() => CreateDocument(false);

		/// <summary>Builds the document anew: this link's content from the top of the first page.</summary>
		public virtual void CreateDocument(bool buildPagesInBackground)
		{
			PrintingSystem = PrintingSystem ?? new PrintingSystem();
			PrintingSystem.BeginDocument(Landscape, Margins);
			AddSubreport(PointF.Empty);
		}

		/// <summary>Draws this link's content into the current document of its printing system at the offset.</summary>
		public virtual void AddSubreport(PointF offset)
		{
			PrintingSystem.Graph.Offset = offset;
			CreateDetail(PrintingSystem.Graph);
		}

		internal virtual void CreateDetail(BrickGraphics graph)
		{
		}

		public void ExportToXls(string filePath, XlsExportOptions options)
		{
			CreateDocument();
			PrintingSystem.ExportToXls(filePath, options);
		}

		public void ExportToXlsx(string filePath, XlsxExportOptions options)
		{
			CreateDocument();
			PrintingSystem.ExportToXlsx(filePath, options);
		}
	}
}
