/*
 * Calendar whose Today click first lets the repository item's OnTodayButtonPressed supply a date;
 * a handled date is selected and committed, otherwise the default Today behavior runs.
 */
using System;

using DevExpress.XtraEditors.Controls;

namespace Brarovo.UI.Common
{
    public class BrarovoDateEditCalendar : DateEditCalendar
    {
        public BrarovoDateEditCalendar(RepositoryItemBrarovoDateEdit item, object editDate) : base(item, editDate)
        {
        }

        protected override void OnTodayButtonClick(object sender, EventArgs e)
        {
            // The args start out holding the calendar's current DateTime.
            var eventArgs = new ConvertEditValueEventArgs(DateTime);
            // Вызываем свой обработчик, который сам ставит нужную дату
            ((RepositoryItemBrarovoDateEdit)Properties).OnTodayButtonPressed(eventArgs);
            if (eventArgs.Handled)
            {
                // Value is cast without a check, so a handler that sets Handled must leave a
                // DateTime in Value.
                var dateTime = (DateTime)eventArgs.Value;
                SetSelection(dateTime);
                OnDateTimeCommit(dateTime, false);
            }
            else
                base.OnTodayButtonClick(sender, e);
        }
    }
}
