/*
 * Tests CrudPopupMenu on a BrarovoGrid, the popup behaviour of UserMenuButton, and two menu-item
 * visibility conditions. CrudSetup builds a shown form with a multi-select grid of four
 * MenuRecords, two of them deleted, initialises the menu on the view and records the key of every
 * clicked item. Right-clicks are simulated by calling the protected Control.OnMouseUp through
 * reflection. The edit and delete/restore items are taken by position from the BarManager that the
 * menu adds to the container. The visibility tests rely on the global EntityManager and the
 * thread's UI culture, which is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.UI.Common.Popup;
using Brarovo.UI.Common.Properties;
using Brarovo.Windows.Forms.Controls.BrarovoGrid;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    /// <summary>
    /// The Deleted flag decides whether the menu offers Delete or Restore for the selected records.
    /// </summary>
    public class MenuRecord : IDeletable
    {
        public string Name { get; set; }
        public bool Deleted { get; set; }
    }

    public class MenuTests
    {
        private sealed class CrudSetup : IDisposable
        {
            /// <summary>
            /// A fixed, manual position puts the form and its grid at a known place on screen for
            /// the hit tests.
            /// </summary>
            public readonly Form Form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100) };
            public readonly BrarovoGrid Grid = new BrarovoGrid { Dock = DockStyle.Fill };
            /// <summary>
            /// MultiSelect lets SelectRange select several rows at once.
            /// </summary>
            public readonly GridView View = new GridView { OptionsSelection = { MultiSelect = true } };
            /// <summary>
            /// The menu is created with this container, and the BarManager it uses is looked up
            /// there.
            /// </summary>
            public readonly Container Container = new Container();
            public readonly CrudPopupMenu Menu;
            public readonly List<string> Clicked = new List<string>();

            public CrudSetup()
            {
                Form.Controls.Add(Grid);
                Grid.MainView = View;
                // Records c and d are deleted, so ranges can be all live, all deleted, or mixed.
                Grid.DataSource = new List<MenuRecord>
                {
                    new MenuRecord { Name = "a" }, new MenuRecord { Name = "b" },
                    new MenuRecord { Name = "c", Deleted = true }, new MenuRecord { Name = "d", Deleted = true },
                };
                // Showing the form lays out the grid; RightClick depends on CalcHitInfo finding a
                // row on screen.
                Form.Show();
                Menu = new CrudPopupMenu(Container);
                Menu.Init(View);
                Menu.BarItemClicked += (s, e) => Clicked.Add(e.BarItemKey);
            }

            /// <summary>
            /// Single expects exactly one BarManager in the container.
            /// </summary>
            public BarManager Manager => Container.Components.OfType<BarManager>().Single();
            /// <summary>
            /// Items are taken by position, so a change in the order in which the menu adds them
            /// breaks these two properties.
            /// </summary>
            public BarItem Edit => Manager.Items[1];
            public BarItem DeleteOrRestore => Manager.Items[2];

            public void RightClick(bool onColumnPanel = false)
            {
                // Scans down from the top at x = 5 for the first point inside a data row. The
                // column-panel click instead uses y = 1, above the rows.
                int y = Enumerable.Range(0, 200).First(v => View.CalcHitInfo(new Point(5, v)).InRow);
                // OnMouseUp is protected, so it is invoked through reflection with a right-button
                // release at the chosen point.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, onColumnPanel ? 1 : y, 0) });
            }

            public void Select(int first, int last)
            {
                View.FocusedRowHandle = first;
                View.SelectRange(first, last);
            }

            public void Dispose()
            {
                // The container, which holds the BarManager, is disposed before the form.
                Container.Dispose();
                Form.Dispose();
            }
        }

        [Fact]
        public void CrudMenuOnOneActiveRowAndClick()
        {
            using (var s = new CrudSetup())
            {
                s.Select(0, 0);
                s.RightClick();
                Assert.True(s.Edit.Enabled);
                Assert.True(s.DeleteOrRestore.Enabled);
                // One live record selected: both items are enabled, and the item reads Delete.
                Assert.Equal(Resources.Delete, s.DeleteOrRestore.Caption);
                s.Edit.PerformClick();
                // The Edit click reaches BarItemClicked with the Edit key.
                Assert.Equal(new[] { CrudPopupMenu.KnownBarItems.Edit }, s.Clicked);
            }
        }

        [Fact]
        public void CrudMenuFollowsTheSelection()
        {
            using (var s = new CrudSetup())
            {
                // With two rows selected, Edit is disabled but Delete stays enabled.
                s.Select(0, 1);
                s.RightClick();
                Assert.False(s.Edit.Enabled);
                Assert.True(s.DeleteOrRestore.Enabled);

                // Both records are deleted, so the item turns into an enabled Restore.
                s.Select(2, 3);
                s.RightClick();
                Assert.Equal(Resources.Restore, s.DeleteOrRestore.Caption);
                Assert.True(s.DeleteOrRestore.Enabled);

                // A live and a deleted record together show Delete, but it is disabled.
                s.Select(1, 2);
                s.RightClick();
                Assert.Equal(Resources.Delete, s.DeleteOrRestore.Caption);
                Assert.False(s.DeleteOrRestore.Enabled);

                // The predicates reject record a, so even a single live selection disables both
                // items.
                s.Menu.IsEditableRecordFunc = r => ((MenuRecord)r).Name != "a";
                s.Menu.IsDeletableRecordFunc = r => ((MenuRecord)r).Name != "a";
                s.Select(0, 0);
                s.RightClick();
                Assert.False(s.Edit.Enabled);
                Assert.False(s.DeleteOrRestore.Enabled);
            }
        }

        [Fact]
        public void CrudMenuAddedAndRemovedItems()
        {
            using (var s = new CrudSetup())
            {
                var print = new BarButtonItem(s.Manager, "Print");
                // A click on the added item reports the key "Print". After removal the click still
                // raises BarItemClicked, but with a null key. Removing an unknown key returns
                // false.
                s.Menu.AddItem("Print", print);
                print.PerformClick();
                Assert.False(s.Menu.RemoveItem("Unknown"));
                Assert.True(s.Menu.RemoveItem("Print"));
                print.PerformClick();
                Assert.Equal(new[] { "Print", null }, s.Clicked);
            }
            // A form closed before Init disposes the menu with it.
            using (var container = new Container())
                new CrudPopupMenu(container);
        }

        [Fact]
        public void CrudMenuOnColumnPanel()
        {
            using (var s = new CrudSetup())
            {
                // With the field chooser on, a column-panel click with two rows selected leaves
                // Edit enabled. With it off, both items are disabled even for a single row.
                s.Grid.UseFieldChooser = true;
                s.Select(0, 1);
                s.RightClick(onColumnPanel: true);
                Assert.True(s.Edit.Enabled);

                s.Grid.UseFieldChooser = false;
                s.Select(0, 0);
                s.RightClick(onColumnPanel: true);
                Assert.False(s.Edit.Enabled);
                Assert.False(s.DeleteOrRestore.Enabled);
            }
        }

        [Fact]
        public void MenuButtonOpensItsPopupMenuUnlessCancelled()
        {
            using (var form = new Form())
            using (var manager = new BarManager())
            {
                var button = new UserMenuButton { PopupMenu = new PopupMenu(manager) };
                form.Controls.Add(button);
                form.Show();
                int opened = 0;
                button.PopupMenu.Popup += (s, e) => opened++;
                var cancel = true;
                // Setting Cancel in Opening stops the popup menu from showing, so the counter
                // rises only on the second click.
                button.Opening += (s, e) => e.Cancel = cancel;
                button.PerformClick();
                Assert.Equal(0, opened);
                cancel = false;
                button.PerformClick();
                Assert.Equal(1, opened);
                button.PopupMenu.Dispose();
            }
        }

        [Fact]
        public void MenuButtonContextMenuStaysInsideTheParent()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100) })
            {
                var panel = new Panel { Location = Point.Empty, Size = new Size(200, 100) };
                // The button's right edge is at 190 in a 200-wide panel. The long item makes the
                // strip wider than the 10 pixels left, so the strip is shifted until its right
                // edge meets the panel edge at 200, with its top at the button's bottom.
                var button = new UserMenuButton { Location = new Point(150, 10), Size = new Size(40, 23) };
                panel.Controls.Add(button);
                form.Controls.Add(panel);
#pragma warning disable 618
                button.Items.Add("A rather long menu item");
                // The menu strip is found as the owner of the added item.
                var strip = (ContextMenuStrip)button.Items[0].Owner;
#pragma warning restore 618
                form.Show();
                button.PerformClick();
                Assert.True(strip.Visible);
                Assert.Equal(panel.PointToScreen(new Point(200, 0)).X, strip.Bounds.Right);
                Assert.Equal(button.PointToScreen(new Point(0, button.Height)).Y, strip.Bounds.Top);
                strip.Close();
            }
        }

        [Fact]
        public void BraratroNetItemShownWhileAnActivePaymentTypeExists()
        {
            // The condition is re-evaluated on every call. Types without a payment system, or with
            // a non-BraratroNet one, do not count.
            var condition = new ExportToBraratroNetItemVisible();
            Assert.False(condition.IsVisible());
            EntityManager.INSTANCE.Put(new NonCashPaymentType { Id = Guid.NewGuid() });
            EntityManager.INSTANCE.Put(new NonCashPaymentType { Id = Guid.NewGuid(), PaymentSystem = new PaymentSystem() });
            Assert.False(condition.IsVisible());
            var braratro = new NonCashPaymentType { Id = Guid.NewGuid(), PaymentSystem = new PaymentSystem { IsBraratroNet = true } };
            EntityManager.INSTANCE.Put(braratro);
            Assert.True(condition.IsVisible());
            // Setting Deleted on the stored instance hides the item without putting it into the
            // manager again.
            braratro.Deleted = true;
            Assert.False(condition.IsVisible());
        }

        [Fact]
        public void LocaleItemFollowsTheUiCulture()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Only the condition for the ru_RU locale is visible under a ru-RU UI culture. The
                // culture is restored in the finally block.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
                Assert.True(new MenuItemVisibleConditionByLocale(BrarovoLocale.ru_RU).IsVisible());
                Assert.False(new MenuItemVisibleConditionByLocale(BrarovoLocale.en_US).IsVisible());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
