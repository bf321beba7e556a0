using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Settings of <see cref="BrarovoDateEdit"/>: its own Today date and keeping the time of day on Today.
    /// </summary>
    public class RepositoryItemBrarovoDateEdit : RepositoryItemDateEdit
    {
        /// <summary>
        /// Raised by the Today button; a handler sets Value to the date wanted and Handled to true.
        /// </summary>
        public event EventHandler<ConvertEditValueEventArgs> TodayButtonPressed;

        /// <summary>
        /// The Vista calendar keeps the edited time of day when Today is pressed.
        /// </summary>
        public bool KeepTimeOnTodayButtonPressed { get; set; }

        public virtual void OnTodayButtonPressed(ConvertEditValueEventArgs e)
        {
            TodayButtonPressed?.Invoke(this, e);
        }
    }
}
