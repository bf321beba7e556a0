// Stand-in for DevExpress's VistaDateEditCalendar: the Vista-style calendar, where Today and picking a day only
// change the date shown and OK commits it.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
	public class VistaDateEditCalendar : DateEditCalendar
	{
		public VistaDateEditCalendar(RepositoryItemDateEdit item, object editDate) : base(item, editDate)
		{
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
			ok.Click += (s, e) => OnDateTimeCommit(DateTime, false);
			Controls.Add(ok);
			Height += ok.Height;
		}

		private protected override void OnDayPicked(DateTime date)
		{
			DateTime = date;
		}

		protected override void OnTodayButtonClick(object sender, EventArgs e)
		{
			OnCurrentDateClick();
		}

		protected virtual void OnCurrentDateClick()
		{
			DateTime = DateTime.Today;
		}
	}
}
