/*
 * ShowDialog puts a new edit control in a modal form with OK and Cancel buttons; the constructor
 * fills a name box and a grid with one row per period. When the form closes with OK, its
 * FormClosing handler calls ReadSchedule, which parses every row into a new schedule. A row that
 * fails to parse shows an error, returns null and cancels the close, so the user can correct it.
 * The dialog returns what ReadSchedule built only on OK.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.UI.Common.Helpers;

namespace Brarovo.UI.Common.Schedules
{
    /// <summary>
    /// Edits a schedule's name and periods (day of the week, from, to as hh:mm) on a copy; the
    /// schedule passed in is never changed.
    /// </summary>
    public class ScheduleEditControl : UserControl
    {
        /// <summary>
        /// Used both to fill the cells and to parse them back, so a row left unchanged parses
        /// again. The colon is escaped as a TimeSpan custom format needs; 9 h 5 min shows as 09:05.
        /// </summary>
        private const string TimeFormat = @"hh\:mm";

        private readonly PeriodScheduleInfo schedule;
        private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
        /// <summary>
        /// AllowUserToAddRows keeps a trailing empty row for new entries, which ReadSchedule skips
        /// through IsNewRow.
        /// </summary>
        private readonly DataGridView periodsGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };

        private ScheduleEditControl(PeriodScheduleInfo schedule)
        {
            this.schedule = schedule;
            var dayColumn = new DataGridViewComboBoxColumn { HeaderText = "Day" };
            // The items are the enum names, and the rows store Day.ToString(), so each loaded
            // value matches an item and Enum.TryParse turns it back into the day.
            dayColumn.Items.AddRange(Enum.GetNames(typeof(DayOfWeek)).Cast<object>().ToArray());
            periodsGrid.Columns.Add(dayColumn);
            periodsGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "From (hh:mm)" });
            periodsGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "To (hh:mm)" });
            foreach (var period in schedule.Periods)
                periodsGrid.Rows.Add(period.Day.ToString(), period.From.ToString(TimeFormat), period.To.ToString(TimeFormat));
            nameBox.Text = schedule.Name;

            // WinForms docks the last added control first, so from the top this shows the Name
            // label, the name box, the Periods label, then the grid filling the rest.
            Dock = DockStyle.Fill;
            Controls.Add(periodsGrid);
            Controls.Add(new Label { Text = "Periods:", Dock = DockStyle.Top });
            Controls.Add(nameBox);
            Controls.Add(new Label { Text = "Name:", Dock = DockStyle.Top });
        }

        /// <summary>The edited copy (same id), or null when the dialog was cancelled.</summary>
        public static PeriodScheduleInfo ShowDialog(IWin32Window owner, PeriodScheduleInfo schedule)
        {
            using (var control = new ScheduleEditControl(schedule))
            using (var form = new Form { Text = "Schedule", Size = new Size(420, 360), StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                // Both buttons dock right, and the last one added goes outermost: Cancel at the
                // far right, OK to its left.
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Controls.Add(control);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                PeriodScheduleInfo result = null;
                // Any close other than OK skips the reading. An OK close whose rows fail to parse
                // is cancelled, and each new OK reads the grid again.
                form.FormClosing += (s, e) =>
                {
                    if (form.DialogResult == DialogResult.OK && (result = control.ReadSchedule()) == null)
                        e.Cancel = true;
                };
                return form.ShowDialog(owner) == DialogResult.OK ? result : null;
            }
        }

        /// <summary>The copy as entered, or null after telling the user what is wrong.</summary>
        private PeriodScheduleInfo ReadSchedule()
        {
            var result = new PeriodScheduleInfo(schedule.Id, nameBox.Text.Trim());
            foreach (DataGridViewRow row in periodsGrid.Rows)
            {
                if (row.IsNewRow)
                    continue;
                DayOfWeek day;
                TimeSpan from, to;
                // Convert.ToString gives an empty string for an empty cell, which neither parse
                // accepts, so a blank day or time refuses the row. row.Index is zero-based, so the
                // third row is reported as Period 3.
                if (!Enum.TryParse(Convert.ToString(row.Cells[0].Value), out day)
                    || !TimeSpan.TryParseExact(Convert.ToString(row.Cells[1].Value), TimeFormat, CultureInfo.InvariantCulture, out from)
                    || !TimeSpan.TryParseExact(Convert.ToString(row.Cells[2].Value), TimeFormat, CultureInfo.InvariantCulture, out to))
                    return Refuse(string.Format("Period {0}: choose a day and enter the times as hh:mm.", row.Index + 1));
                result.Periods.Add(new PeriodItem(day, from, to));
            }
            return result;
        }

        private PeriodScheduleInfo Refuse(string message)
        {
            GuiUtil.ShowErrorMessage(this, message);
            return null;
        }
    }
}
