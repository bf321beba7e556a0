// Stand-in for Excel's Sheets collection (Workbook.Worksheets).
namespace Excel
{
    public class Sheets
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => workbook.Book.NumberOfSheets;

        /// <summary>
        /// Takes a 1-based position only; Excel also accepts a sheet name.
        /// </summary>
        public Worksheet this[int index] => new Worksheet(workbook, workbook.Book.GetSheetAt(index - 1));
    }
}
