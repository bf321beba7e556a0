/*
 * Hosts one BrarovoDateEdit docked left, makes the control as tall as that editor, and passes
 * DateFrom straight through to and from the editor's DateTime.
 */
using System;
using System.Windows.Forms;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// A date period: its start date.
    /// </summary>
    public class PeriodControl : UserControl
    {
        private readonly BrarovoDateEdit dateFromEdit = new BrarovoDateEdit { Dock = DockStyle.Left };

        public PeriodControl()
        {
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
