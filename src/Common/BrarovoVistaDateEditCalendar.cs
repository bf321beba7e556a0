/*
 * Vista-style calendar that keeps the shown time of day across a current-date click when
 * VistaEditTime is not True and the item's KeepTimeOnTodayButtonPressed is set.
 */
using System;

using DevExpress.XtraEditors.Controls;

namespace Brarovo.UI.Common
{
    public class BrarovoVistaDateEditCalendar : VistaDateEditCalendar
    {
        public BrarovoVistaDateEditCalendar(RepositoryItemBrarovoDateEdit item, object editDate) : base(item, editDate)
        {
        }

        protected override void OnCurrentDateClick()
        {
            var keepTime = Properties.VistaEditTime != DevExpress.Utils.DefaultBoolean.True
                            && ((RepositoryItemBrarovoDateEdit)Properties).KeepTimeOnTodayButtonPressed;
            // Captured before the base call and added back after it: a shown 14:30 becomes today
            // plus 14:30.
            var time = this.DateTime.TimeOfDay;
            base.OnCurrentDateClick();
            if (keepTime)
                this.DateTime = this.DateTime.Add(time);
        }
    }
}
