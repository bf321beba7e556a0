// Stand-in for DevExpress's DevExpress.XtraGrid.Export.BaseExportLink: exports a grid view to its provider's
// file and reports how far it has got.
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid.Export
{
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

	public class BaseExportLink
	{
		private readonly GridView view;
		private readonly ExportXlsProvider provider;

		internal BaseExportLink(GridView view, ExportXlsProvider provider)
		{
			this.view = view;
			this.provider = provider;
		}

		/// <summary>Raised while the rows are laid out (Link) and once the file is written (Export).</summary>
		public event ProgressEventHandler Progress;

		public bool ExportTo(bool closeProvider)
		{
			var link = new Link(new PrintingSystem());
			link.CreateDetailArea += (sender, e) => view.Print(e.Graph, position => Progress?.Invoke(this, new ProgressEventArgs(ExportPhase.Link, position)));
			link.ExportToXls(provider.FileName, new XlsExportOptions());
			Progress?.Invoke(this, new ProgressEventArgs(ExportPhase.Export, 100));
			return true;
		}
	}
}
