// Stand-in for Excel's PageSetup automation object, on the sheet's NPOI print setup: Zoom false
// means fit to pages, FitToPagesTall false means as many pages as needed, Orientation 2 landscape.
using System;
using NPOI.SS.UserModel;

namespace Excel
{
    public class PageSetup
    {
        private const int XL_LANDSCAPE = 2;

        private readonly ISheet sheet;

        internal PageSetup(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public object Zoom
        {
            set
            {
                sheet.FitToPage = false.Equals(value);
                if (!sheet.FitToPage)
                    sheet.PrintSetup.Scale = Convert.ToInt16(value);
            }
        }

        public object FitToPagesWide
        {
            set => sheet.PrintSetup.FitWidth = PageCount(value);
        }

        public object FitToPagesTall
        {
            set => sheet.PrintSetup.FitHeight = PageCount(value);
        }

        public int Orientation
        {
            set => sheet.PrintSetup.Landscape = value == XL_LANDSCAPE;
        }

        private static short PageCount(object value)
        {
            return value is bool ? (short)0 : Convert.ToInt16(value);
        }
    }
}
