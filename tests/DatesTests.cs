/*
 * Tests for the date edit and the date helpers. Each calendar test puts a BrarovoDateEdit on a
 * shown form, opens its popup with F4, clicks calendar buttons by their caption and reads
 * EditValue once the popup has closed. The period-start tests first set the static
 * CafeSetup.INSTANCE.PeriodStartDate. They then run RMSGuiUtil.AssertDate through Check, which
 * closes any message box the call raises and returns the result together with the box's text.
 * Every test that calls AssertDate sets that static value before the call.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class DatesTests
    {
        private static readonly DateTime PeriodStart = new DateTime(2024, 3, 5);

        /// <summary>Opens the edit's calendar with F4 in a shown form and presses the named buttons.</summary>
        private static object PressInCalendar(BrarovoDateEdit edit, params string[] buttons)
        {
            // Disposing the form at the end of the using block also disposes the edit added to it,
            // so callers must not reuse the edit after this returns.
            using (var form = new Form())
            {
                form.Controls.Add(edit);
                form.Show();
                UiTestUtil.PressKey(edit, Keys.F4);
                var calendar = edit.PopupForm.Calendar;
                foreach (var text in buttons)
                    calendar.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
                Assert.Null(edit.PopupForm);
                return edit.EditValue;
            }
        }

        [Fact]
        public void TodayButtonTakesTheDateOfTheItemsHandler()
        {
            var edit = new BrarovoDateEdit();
            // The handler sets both Value and Handled. The next test sets only Value and expects
            // today, so together they check that the handler's date is taken only when Handled is
            // true.
            edit.Properties.TodayButtonPressed += (s, e) => (e.Value, e.Handled) = (new DateTime(2023, 12, 31), true);
            Assert.Equal(new DateTime(2023, 12, 31), PressInCalendar(edit, "Today"));
        }

        [Fact]
        public void TodayButtonWithoutHandlerGivesToday()
        {
            var edit = new BrarovoDateEdit { EditValue = new DateTime(2020, 1, 2, 9, 0, 0) };
            edit.Properties.TodayButtonPressed += (s, e) => e.Value = new DateTime(2023, 12, 31);
            Assert.Equal(DateTime.Today, PressInCalendar(edit, "Today"));
        }

        [Theory]
        [InlineData(true, 14, 30)]
        [InlineData(false, 0, 0)]
        public void VistaTodayKeepsTheTimeOnlyWhenAsked(bool keepTime, int hours, int minutes)
        {
            // In Vista mode OK follows Today to commit the value. With keepTime true, the old
            // value's 14:30 is added to today; with false the result is today at midnight.
            var edit = new BrarovoDateEdit { EditValue = new DateTime(2020, 1, 2, 14, 30, 0) };
            edit.Properties.VistaDisplayMode = DefaultBoolean.True;
            edit.Properties.KeepTimeOnTodayButtonPressed = keepTime;
            Assert.Equal(DateTime.Today.Add(new TimeSpan(hours, minutes, 0)), PressInCalendar(edit, "Today", "OK"));
        }

        /// <summary>The check's result and the message it showed (answered), or null.</summary>
        private static (bool, string) Check(Func<bool> assert)
        {
            // Assigned only inside the shown-form callback, so it stays null when AssertDate
            // raises no message box.
            string message = null;
            var result = UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(form =>
            {
                message = ((XtraMessageBoxArgs)form.Tag).Text;
                form.Close();
            }, assert);
            return (result, message);
        }

        [Fact]
        public void DateBeforeThePeriodStartShowsTheMessageAndFails()
        {
            CafeSetup.INSTANCE.PeriodStartDate = PeriodStart;
            var edit = new BrarovoDateEdit { DateTime = PeriodStart.AddMinutes(-1) };
            var (result, message) = Check(() => RMSGuiUtil.AssertDate(edit));
            Assert.False(result);
            Assert.Equal(string.Format(Properties.Resources.RMSGuiUtilAssertDateErrorMask, PeriodStart), message);
            using (var period = new PeriodControl { DateFrom = PeriodStart.AddDays(-1) })
                Assert.False(Check(() => RMSGuiUtil.AssertDate(period)).Item1);
        }

        [Fact]
        public void PeriodStartItselfAndAnEmptyEditPass()
        {
            CafeSetup.INSTANCE.PeriodStartDate = PeriodStart;
            // A date equal to the period start passes, and so does an edit with no value. Neither
            // shows a message box, so the message half of the tuple stays null.
            Assert.Equal((true, (string)null), Check(() => RMSGuiUtil.AssertDate(PeriodStart)));
            Assert.Equal((true, (string)null), Check(() => RMSGuiUtil.AssertDate(new BrarovoDateEdit())));
            using (var period = new PeriodControl { DateFrom = PeriodStart })
                Assert.Equal((true, (string)null), Check(() => RMSGuiUtil.AssertDate(period)));
        }

        [Fact]
        public void FormatsUseTwoDigitYearsAndTheTwentyFourHourClock()
        {
            var date = new DateTime(2024, 3, 5, 14, 7, 0);
            Assert.Equal("05.03.24", RMSGuiUtil.FormatDate(date));
            Assert.Equal("05.03.24 14:07", RMSGuiUtil.FormatDateTime(date));
            Assert.Equal("14:07", RMSGuiUtil.FormatTime(date));
        }
    }
}
