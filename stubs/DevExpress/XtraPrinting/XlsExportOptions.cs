// Stand-in for DevExpress's DevExpress.XtraPrinting.XlsExportOptions and XlsxExportOptions: how a document goes to .xls or .xlsx.
namespace DevExpress.XtraPrinting
{
	public enum TextExportMode
	{
		Value,
		Text
	}

	// The printing system reads the modes by value: 0 one sheet, 1 a sheet per page, 2 a file per page.
	public enum XlsExportMode
	{
		SingleFile,
		DifferentFiles = 2
	}

	public enum XlsxExportMode
	{
		SingleFile,
		SingleFilePageByPage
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
