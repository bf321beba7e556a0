/*
 * Tests PeriodScheduleComboBoxWrapper on a ComboBoxEdit with Plus and Delete buttons. Plus creates
 * a schedule through a dialog, and the Delete-kind button edits the selected one. Press clicks a
 * button and, while the modal windows it opens run, a 50 ms timer passes the newest visible form
 * other than the host to a queue of answers. Any form that appears after the answers run out is
 * recorded and closed. Every cached DiscountPeriod is marked deleted before and after each test,
 * so counts start at zero. Store saves through the server and returns the cached entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Brarovo.BackOffice;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.UI.Common.Schedules;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class ScheduleComboTests : IDisposable
    {
        private readonly BackOfficeServer server = new BackOfficeServer();
        private readonly ComboBoxEdit combo = new ComboBoxEdit();
        private readonly Form host = new Form();
        /// <summary>
        /// Texts of the message boxes that Press saw, for the asserts on warnings and errors.
        /// </summary>
        private readonly List<string> shownTexts = new List<string>();

        public ScheduleComboTests()
        {
            UiTestUtil.EnsureMainForm();
            // Marks every live cached DiscountPeriod as deleted, so GetAllNotDeleted counts only
            // the schedules the test stores.
            ForgetCachedPeriods();
            server.PlugIn();
            // The tests find these buttons by kind, through the EditorButton held in each inner
            // button's Tag.
            combo.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Plus));
            combo.Properties.Buttons.Add(new EditorButton(ButtonPredefines.Delete));
            host.Controls.Add(combo);
            host.Show();
        }

        public void Dispose()
        {
            ForgetCachedPeriods();
            host.Dispose();
        }

        private static void ForgetCachedPeriods()
        {
            foreach (var period in EntityManager.INSTANCE.GetAllNotDeleted<DiscountPeriod>())
                period.Deleted = true;
        }

        private DiscountPeriod Store(string name, params PeriodItem[] periods)
        {
            var period = new DiscountPeriod { Id = Guid.NewGuid(), Name = new LocalizableValue(name) };
            period.Periods.AddRange(periods);
            // CallSync waits for the server. The entity is then read back from EntityManager, so
            // tests hold the cached instance.
            server.CreateOrUpdateDiscountPeriod(new ByValue<DiscountPeriod>(period)).CallSync();
            return EntityManager.INSTANCE.Get<DiscountPeriod>(period.Id);
        }

        /// <summary>Presses the combo's button; the answers handle, in turn, the windows it opens (true when handled).</summary>
        private void Press(ButtonPredefines kind, params Func<Form, bool>[] answers)
        {
            // Answers are taken in order. An answer that returns false, for example a dialog
            // answer while a message box is up, stays at the head and is tried again on the next
            // tick.
            var queue = new Queue<Func<Form, bool>>(answers);
            var unexpected = false;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // LastOrDefault picks the most recently opened visible form, which is the
                    // topmost modal window.
                    var form = Application.OpenForms.OfType<Form>().LastOrDefault(f => f.Visible && f != host);
                    if (form is XtraMessageBoxForm box)
                        shownTexts.Add(((XtraMessageBoxArgs)box.Tag).Text);
                    if (form != null && queue.Count > 0 && queue.Peek()(form))
                        queue.Dequeue();
                    else if (form != null && queue.Count == 0)
                    {
                        // A window with no answer left is flagged and closed, so the test fails
                        // instead of hanging in a modal loop.
                        unexpected = true;
                        form.Close();
                    }
                };
                timer.Start();
                // The timer keeps ticking inside the modal loops that run within this call, which
                // is how the answers reach the windows.
                combo.Controls.OfType<Button>().Single(b => ((EditorButton)b.Tag).Kind == kind).PerformClick();
            }
            Assert.False(unexpected, "a window opened that the test did not expect");
            // An answer left in the queue means an expected window never opened.
            Assert.Empty(queue);
        }

        /// <summary>Answers the schedule dialog: optionally a new name and periods, then OK or Cancel.</summary>
        private static Func<Form, bool> Dialog(Action<TextBox, DataGridView> edit, bool ok)
        {
            return form =>
            {
                // Returns false until the form found is the one that hosts the schedule editor.
                var control = form.Controls.OfType<ScheduleEditControl>().FirstOrDefault();
                if (control == null)
                    return false;
                // The edit step gets the name box and the periods grid. A null edit just confirms
                // or cancels.
                edit?.Invoke(control.Controls.OfType<TextBox>().Single(), control.Controls.OfType<DataGridView>().Single());
                // OK and Cancel are searched for in the form's single panel.
                form.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single(b => b.Text == (ok ? "OK" : "Cancel")).PerformClick();
                return true;
            };
        }

        private static Func<Form, bool> MessageBox(DialogResult answer)
        {
            return form =>
            {
                // Only message boxes are answered, by clicking the button that carries the given
                // result.
                if (!(form is XtraMessageBoxForm))
                    return false;
                form.Controls.OfType<SimpleButton>().Single(b => b.DialogResult == answer).PerformClick();
                return true;
            };
        }

        /// <summary>
        /// The texts come from ToString, and the empty entry shows as "".
        /// </summary>
        private string[] ItemTexts => combo.Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();

        [Fact]
        public void PlusCreatesScheduleAndSelectsItInTheRefilledList()
        {
            Store("Zebra");
            Store("Breakfast");
            // With true, the refilled list starts with an empty entry; the wrapper created with
            // false later refills without one.
            new PeriodScheduleComboBoxWrapper(combo, true);

            Press(ButtonPredefines.Plus, Dialog((name, periods) =>
            {
                name.Text = "Lunch";
                // A row of day name, start and end is stored as a PeriodItem for Monday from 12:00
                // to 15:00.
                periods.Rows.Add("Monday", "12:00", "15:00");
            }, true));

            // The list is refilled sorted by name, and the new schedule is selected at index 2.
            Assert.Equal(new[] { "", "Breakfast", "Lunch", "Zebra" }, ItemTexts);
            var selected = Assert.IsType<ValueWithDescription<PeriodScheduleInfo>>(combo.EditValue);
            Assert.Equal("Lunch", selected.Value.Name);
            Assert.Same(combo.Properties.Items[2], combo.SelectedItem);
            var stored = EntityManager.INSTANCE.Get<DiscountPeriod>(selected.Value.Id.Value);
            Assert.Equal(new[] { new PeriodItem(DayOfWeek.Monday, new TimeSpan(12, 0, 0), new TimeSpan(15, 0, 0)) }, stored.Periods);
        }

        [Fact]
        public void DeleteKindEditsTheSelectedSchedule()
        {
            var monday = new PeriodItem(DayOfWeek.Monday, TimeSpan.FromHours(8), TimeSpan.FromHours(11));
            var breakfast = Store("Breakfast", monday);
            // Kept to check that the edit stores a new cached entity rather than changing this
            // one.
            var cachedBefore = breakfast;
            combo.Properties.Items.Add(breakfast.ExtractPeriodScheduleInfo());
            combo.EditValue = breakfast.ExtractPeriodScheduleInfo();
            new PeriodScheduleComboBoxWrapper(combo, false);
            string shownName = null;

            Press(ButtonPredefines.Delete, Dialog((name, periods) =>
            {
                shownName = name.Text;
                name.Text = "Brunch";
            }, true));

            Assert.Equal("Breakfast", shownName);
            // Only one schedule exists, so the refilled list is just the renamed one. The periods
            // survive because the grid was not touched.
            Assert.Equal(new[] { "Brunch" }, ItemTexts);
            var edited = EntityManager.INSTANCE.Get<DiscountPeriod>(breakfast.Id);
            Assert.Equal("Brunch", edited.NameLocal);
            Assert.Equal(new[] { monday }, edited.Periods);
            Assert.Equal("Breakfast", cachedBefore.NameLocal);
            Assert.Equal(edited.ExtractPeriodScheduleInfo(), combo.SelectedItem);
        }

        [Fact]
        public void ChangedStoredScheduleAsksBeforeEditing()
        {
            var breakfast = Store("Breakfast");
            var shown = breakfast.ExtractPeriodScheduleInfo();
            combo.Properties.Items.Add(ValueWithDescription<PeriodScheduleInfo>.CreateEmpty());
            combo.Properties.Items.Add(new ValueWithDescription<PeriodScheduleInfo>(shown));
            combo.EditValue = new ValueWithDescription<PeriodScheduleInfo>(shown);
            new PeriodScheduleComboBoxWrapper(combo, true);
            // A clone with the same Id but another name, put straight into the cache, makes the
            // stored schedule differ from the one shown in the combo.
            var renamed = (DiscountPeriod)breakfast.DeepClone(breakfast.Id);
            renamed.Name = new LocalizableValue("Morning");
            EntityManager.INSTANCE.Put(renamed);

            // The warning names the shown schedule. Cancel leaves the list unchanged and opens no
            // dialog.
            Press(ButtonPredefines.Delete, MessageBox(DialogResult.Cancel));
            Assert.Equal(string.Format(Properties.Resources.EditorScheduleChangedWarning, "Breakfast"), shownTexts.Single());
            Assert.Equal(new[] { "", "Breakfast" }, ItemTexts);

            string shownName = null;
            // After Yes the dialog opens with the shown name, and OK stores "Breakfast" over the
            // cached "Morning".
            Press(ButtonPredefines.Delete, MessageBox(DialogResult.Yes), Dialog((name, periods) => shownName = name.Text, true));
            Assert.Equal("Breakfast", shownName);
            Assert.Equal(new[] { "", "Breakfast" }, ItemTexts);
            Assert.Equal("Breakfast", EntityManager.INSTANCE.Get<DiscountPeriod>(breakfast.Id).NameLocal);
        }

        [Fact]
        public void CancelServerErrorOrNothingSelectedChangeNothing()
        {
            var breakfast = Store("Breakfast").ExtractPeriodScheduleInfo();
            combo.Properties.Items.Add(ValueWithDescription<PeriodScheduleInfo>.CreateEmpty());
            combo.Properties.Items.Add(new ValueWithDescription<PeriodScheduleInfo>(breakfast));
            combo.EditValue = new ValueWithDescription<PeriodScheduleInfo>(breakfast);
            var items = combo.Properties.Items.Cast<object>().ToArray();
            new PeriodScheduleComboBoxWrapper(combo, true);

            Press(ButtonPredefines.Plus, Dialog(null, false));
            // Cancelling creates nothing. Creating a second "Breakfast" shows a message mentioning
            // that name, and after OK the item instances, the selection and the single stored
            // schedule are all unchanged.
            Press(ButtonPredefines.Plus, Dialog((name, periods) => name.Text = "Breakfast", true), MessageBox(DialogResult.OK));

            Assert.Contains("Breakfast", shownTexts.Single());
            Assert.Equal(items, combo.Properties.Items.Cast<object>().ToArray());
            Assert.Equal(new ValueWithDescription<PeriodScheduleInfo>(breakfast), combo.EditValue);
            Assert.Single(EntityManager.INSTANCE.GetAllNotDeleted<DiscountPeriod>());

            // With the empty entry selected, Delete must open no window at all (Press is given no
            // answers) and must change nothing.
            combo.EditValue = combo.Properties.Items[0];
            Press(ButtonPredefines.Delete);
            Assert.Single(EntityManager.INSTANCE.GetAllNotDeleted<DiscountPeriod>());
        }
    }
}
