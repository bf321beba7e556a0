/*
 * Tests for two editor controls hosted on shown forms. VatInvoiceTemplateEditControl splits an
 * invoice number template into five labelled boxes, read in table-column order, and joins them
 * back. For a template it cannot parse, it must log and show an error and leave the boxes
 * unchanged. BrarovoCompletion is bound to a static list of three WaiterRow items whose keys are
 * deletable Waiter entities. Its popup is drawn to bitmaps and checked pixel by pixel, one
 * horizontal band per row. Each test disposes the form it opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Configuration.DocumentNumeration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using DevExpress.XtraEditors;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class EditorsTests
    {
        /// <summary>
        /// Entity used as the lookup key; flipping Deleted on a row's key is what the strike-out
        /// test changes between its two renders.
        /// </summary>
        public class Waiter : PersistedEntity, IDeletable
        {
            public bool Deleted { get; set; }
        }

        public class WaiterRow
        {
            public string Name { get; set; }
            public Waiter Key { get; set; }
        }

        private static VatInvoiceTemplateEditControl OpenEditor()
        {
            UiTestUtil.EnsureMainForm();
            var form = new Form();
            var editor = new VatInvoiceTemplateEditControl();
            form.Controls.Add(editor);
            form.Show();
            return editor;
        }

        /// <summary>
        /// Sorting by table column makes the labels, boxes and combo line up by position, so index
        /// 0 is always the Prefix part.
        /// </summary>
        private static T[] Find<T>(Control editor) where T : Control
        {
            // In the order of the table's columns.
            var table = editor.Controls.OfType<TableLayoutPanel>().Single();
            return table.Controls.OfType<T>().OrderBy(c => table.GetColumn(c)).ToArray();
        }

        private static string[] Boxes(Control editor)
        {
            return Find<TextEdit>(editor).Select(b => b.Text).ToArray();
        }

        [Fact]
        public void TemplateFillsTheFiveBoxesAndJoinsBack()
        {
            var editor = OpenEditor();
            Assert.Equal(new[] { "Prefix", "Cash server", "Session", "Order", "Date part" }, Find<LabelControl>(editor).Select(l => l.Text));
            Assert.Equal(new object[] { "D", "M" }, Find<ComboBoxEdit>(editor).Single().Properties.Items);

            // The template AB-1-2-3/D splits at the three dashes and the slash into AB, 1, 2, 3
            // and D.
            editor.SetData("AB-1-2-3/D");

            Assert.Equal(new[] { "AB", "1", "2", "3", "D" }, Boxes(editor));
            Assert.Equal("AB-1-2-3/D", editor.GetTemplate());
            editor.FindForm().Dispose();
        }

        [Fact]
        public void BadTemplateIsLoggedAndShownAndChangesNoBox()
        {
            var log = new MemoryAppender();
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogFactory).Assembly), log);
            var editor = OpenEditor();
            // A valid template is loaded first so the loop can show that each failed parse leaves
            // these five values in place.
            editor.SetData("P-1-2-3/D");
            foreach (var template in new[] { "AB-1-2", "AB-1-2-3" })
            {
                string message = null;
                UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(form => { message = ((XtraMessageBoxArgs)form.Tag).Text; form.Close(); },
                    () => { editor.SetData(template); return true; });
                Assert.Equal(string.Format("Cannot parse the VAT invoice number template \"{0}\".", template), message);
                // PopAllEvents empties the appender on every pass, so Single checks for exactly
                // one log entry per bad template.
                Assert.Contains(template, log.PopAllEvents().Single().RenderedMessage);
                Assert.Equal(new[] { "P", "1", "2", "3", "D" }, Boxes(editor));
            }
            editor.FindForm().Dispose();
        }

        /// <summary>
        /// Static so that OpenPopup can fill it and the strike-out test can reach a row's key after
        /// the popup is bound.
        /// </summary>
        private static List<WaiterRow> rows;

        private static BrarovoPopupEditForm OpenPopup(out BrarovoCompletion completion)
        {
            UiTestUtil.EnsureMainForm();
            rows = new[] { "Alpha", "Beta", "Gamma" }.Select(n => new WaiterRow { Name = n, Key = new Waiter { Id = Guid.NewGuid() } }).ToList();
            var form = new Form();
            completion = new BrarovoCompletion { Width = 160 };
            completion.Properties.DataSource = rows;
            completion.Properties.ValueMember = "Key";
            completion.Properties.DisplayMember = "Name";
            form.Controls.Add(completion);
            form.Show();
            completion.ShowPopup();
            // The popup is found among Application.OpenForms; Single fails if another popup form
            // is still open from an earlier test.
            return Application.OpenForms.OfType<BrarovoPopupEditForm>().Single();
        }

        private static Bitmap Render(Form popup, string png = null)
        {
            var bitmap = new Bitmap(popup.ClientSize.Width, popup.ClientSize.Height);
            popup.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            // The PNG is written only when a path is given; the bitmap is returned either way for
            // the pixel checks.
            if (png != null)
                bitmap.Save(png, ImageFormat.Png);
            return bitmap;
        }

        // Pixel rows (y) of a row band of the three rows.
        private static IEnumerable<int> Band(Bitmap bitmap, int row)
        {
            // The popup is split into three equal row bands, and two pixels at each edge of a band
            // are left out. For example, a 60-pixel-high image gives a band height of 20, so row 2
            // starts at 2 * 20 + 2 = 42 and covers 16 lines, y 42 to 57.
            var height = bitmap.Height / 3;
            return Enumerable.Range(row * height + 2, height - 4);
        }

        private static int LongestDarkRun(Bitmap bitmap, int y)
        {
            int longest = 0, run = 0;
            for (var x = 0; x < bitmap.Width; x++)
            {
                // A pixel with brightness under 0.35 lengthens the current run and any lighter
                // pixel resets it to zero. The maximum kept is therefore the widest unbroken dark
                // stretch on line y.
                run = bitmap.GetPixel(x, y).GetBrightness() < 0.35 ? run + 1 : 0;
                longest = Math.Max(longest, run);
            }
            return longest;
        }

        [Fact]
        public void PopupStrikesOutDeletedRowsAndHighlightsTheSelectedOne()
        {
            var popup = OpenPopup(out var completion);
            popup.SetSelectedIndex(0);
            var before = Render(popup);
            rows[2].Key.Deleted = true;
            var after = Render(popup, "/tmp/editors-lookup.png");

            // Only the deleted row changes, and it gains a line across its text.
            var changed = Enumerable.Range(0, after.Height).Where(y => Enumerable.Range(0, after.Width).Any(x => before.GetPixel(x, y) != after.GetPixel(x, y))).ToList();
            Assert.NotEmpty(changed);
            Assert.All(changed, y => Assert.Contains(y, Band(after, 2)));
            var textWidth = TextRenderer.MeasureText("Gamma", popup.ViewInfo.Appearance.Font).Width;
            // After deletion the band must hold a dark run longer than two thirds of the word's
            // width. Before deletion no run reaches a third, so the long run can only come from
            // the line drawn across the text.
            Assert.True(Band(after, 2).Max(y => LongestDarkRun(after, y)) > textWidth * 2 / 3);
            Assert.True(Band(before, 2).Max(y => LongestDarkRun(before, y)) < textWidth / 3);

            var right = after.Width - 4;
            // Row 0 was selected with SetSelectedIndex(0), so near its right edge it shows the
            // highlight colour, while unselected row 1 keeps the window colour.
            Assert.Equal(SystemColors.Highlight.ToArgb(), after.GetPixel(right, Band(after, 0).First()).ToArgb());
            Assert.Equal(SystemColors.Window.ToArgb(), after.GetPixel(right, Band(after, 1).First()).ToArgb());
            completion.FindForm().Dispose();
        }

        [Fact]
        public void TypingSelectsTheMatchingRowAndEmphasisesTheMatchOnly()
        {
            var popup = OpenPopup(out var completion);
            var box = completion.Controls.OfType<TextBox>().Single();
            box.Text = "ga";
            // Typing ga matches only Gamma, the third row, so index 2 is selected.
            Assert.Equal(2, popup.ViewInfo.SelectedIndex);

            // The match sits on the highlight colour; without the skinned style the rest of the cell is cleared.
            var plain = Render(popup);
            var y = Band(plain, 2).First() + 1;
            // x = 3 falls inside the matched letters at the start of the cell, and width minus 4
            // falls in the empty right part of the same row.
            Assert.Equal(SystemColors.Highlight.ToArgb(), plain.GetPixel(3, y).ToArgb());
            Assert.Equal(SystemColors.Window.ToArgb(), plain.GetPixel(plain.Width - 4, y).ToArgb());
            completion.Properties.HighlightedItemStyle = HighlightStyle.Skinned;
            Assert.NotEqual(SystemColors.Window.ToArgb(), Render(popup).GetPixel(plain.Width - 4, y).ToArgb());
            completion.FindForm().Dispose();
        }
    }
}
