// Stand-in for DevExpress's DateEditCalendar: a month calendar with a Today button, holding the date and time
// being picked; picking a day or Today commits the date to the popup.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
	public class DateEditCalendar : UserControl
	{
		private readonly MonthCalendar month = new MonthCalendar { MaxSelectionCount = 1 };
		private DateTime dateTime;

		public DateEditCalendar(RepositoryItemDateEdit item, object editDate)
		{
			Properties = item;
			var today = new Button { Text = "Today", Dock = DockStyle.Bottom };
			today.Click += OnTodayButtonClick;
			month.Location = Point.Empty;
			month.DateSelected += (s, e) => OnDayPicked(e.Start.Date + DateTime.TimeOfDay);
			Controls.Add(month);
			Controls.Add(today);
			Size = new Size(month.Width, month.Height + today.Height);
			DateTime = editDate is DateTime date ? date : DateTime.Today;
		}

		public RepositoryItemDateEdit Properties { get; }

		/// <summary>Raised with the committed value (null when cleared).</summary>
		public event Action<object> DateTimeCommit;

		public DateTime DateTime
		{
			get => dateTime;
			set
			{
				dateTime = value;
				SetSelection(value);
			}
		}

		public void SetSelection(DateTime date)
		{
			month.SetDate(date.Date);
		}

		private protected virtual void OnDayPicked(DateTime date)
		{
			SetSelection(date);
			OnDateTimeCommit(date, false);
		}

		protected virtual void OnTodayButtonClick(object sender, EventArgs e)
		{
			var today = DateTime.Today;
			SetSelection(today);
			OnDateTimeCommit(today, false);
		}

		protected virtual void OnDateTimeCommit(object value, bool cleared)
		{
			if (!cleared)
				dateTime = (DateTime)value;
			DateTimeCommit?.Invoke(cleared ? null : value);
		}
	}
}
