// Stand-in for Excel's Workbooks collection: opens a .xls or .xlsx file (the format is read from
// the content, whatever the extension) into an NPOI workbook.
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Excel
{
    public class Workbooks
    {
        private readonly Application application;
        internal readonly List<Workbook> Items = new List<Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        public int Count => Items.Count;

        public Workbook this[int index] => Items[index - 1];

        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null)
        {
            var book = WorkbookFactory.Create(new MemoryStream(File.ReadAllBytes(Filename)));
            var workbook = new Workbook(application, book);
            Items.Add(workbook);
            return workbook;
        }
    }
}
