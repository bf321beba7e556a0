// Stand-in for DevExpress's DevExpress.XtraPrinting.XlsExportOptions and XlsxExportOptions: how a document goes to .xls or .xlsx.
namespace DevExpress.XtraPrinting
{
	public enum TextExportMode
	{
		Value,
		Text
	}

	public enum XlsExportMode
	{
		SingleFile,
		SingleFilePageByPage,
		DifferentFiles
	}

	public enum XlsxExportMode
	{
		SingleFile,
		SingleFilePageByPage,
		DifferentFiles
	}

	public class XlsExportOptions
	{
		public TextExportMode TextExportMode { get; set; }

		public string SheetName { get; set; }

		public XlsExportMode ExportMode { get; set; }
	}

	public class XlsxExportOptions
	{
		public TextExportMode TextExportMode { get; set; }

		public string SheetName { get; set; }

		public XlsxExportMode ExportMode { get; set; }
	}
}
