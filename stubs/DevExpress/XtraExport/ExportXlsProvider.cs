// Stand-in for DevExpress's DevExpress.XtraExport export providers: the .xls file a grid export link writes.
namespace DevExpress.XtraExport
{
	public interface IExportProvider
	{
	}

	public class ExportXlsProvider : IExportProvider
	{
		public ExportXlsProvider(string fileName)
		{
			FileName = fileName;
		}

		internal string FileName { get; }
	}
}
