// Stand-in for Excel's Application automation object: the workbooks it holds and the switches
// the library sets; Quit closes every workbook without saving.
using System.Runtime.InteropServices;

namespace Excel
{
    [ComVisible(true)]
    [ProgId("Excel.Application")]
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
            DisplayAlerts = true;
        }

        public Workbooks Workbooks { get; }

        // Set by the library; nothing here depends on them.
        public bool ScreenUpdating { set { } }

        public bool UserControl { set { } }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public void Quit()
        {
            while (Workbooks.Count > 0)
                Workbooks[1].Close(false);
            Visible = false;
        }
    }
}
