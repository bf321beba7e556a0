using System;
using System.Windows.Forms;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// A date period: the dates from and to, side by side.
    /// </summary>
    public class PeriodControl : UserControl
    {
        private readonly BrarovoDateEdit dateFromEdit = new BrarovoDateEdit { Dock = DockStyle.Left };
        private readonly BrarovoDateEdit dateToEdit = new BrarovoDateEdit { Dock = DockStyle.Left };

        public PeriodControl()
        {
            Controls.Add(dateToEdit);
            Controls.Add(dateFromEdit);
            Height = dateFromEdit.Height;
        }

        public DateTime DateFrom
        {
            get { return dateFromEdit.DateTime; }
            set { dateFromEdit.DateTime = value; }
        }
    }
}
