// Stand-in for DevExpress's DevExpress.XtraPrinting.XlsxDocumentCreatedEventArgs: the sheet names of an xlsx
// document before it is saved; a handler may change them.
using System;

namespace DevExpress.XtraPrinting
{
	public delegate void XlsxDocumentCreatedEventHandler(object sender, XlsxDocumentCreatedEventArgs e);

	public class XlsxDocumentCreatedEventArgs : EventArgs
	{
		internal XlsxDocumentCreatedEventArgs(string[] sheetNames)
		{
			SheetNames = sheetNames;
		}

		public string[] SheetNames { get; }
	}
}
