/*
 * Drives GuiUtil message boxes through UiTestUtil.WhenShown, which runs the show call and hands
 * the opened XtraMessageBoxForm to a callback that clicks a button, presses a key or closes it.
 * The tests cover custom button captions, text truncation, which answer Escape gives, the delete
 * question, a call from a worker thread, and the enum conversion fallbacks. The static captions
 * field carries the button texts read inside Show back to the asserting test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brarovo.UI.Common.Helpers;
using DevExpress.XtraEditors;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class GuiUtilTests
    {
        /// <summary>
        /// Overwritten by every Show call, so each test reads it straight after its own call.
        /// </summary>
        private static string[] captions;

        /// <summary>
        /// Shows Yes, No and Cancel with Yes as the default, relabels Yes as "Proceed", and uses
        /// the given cancel button with a 13000-character text.
        /// </summary>
        private static DialogResult Show(DialogResult cancelButton, System.Action<XtraMessageBoxForm> answer)
        {
            return UiTestUtil.WhenShown<XtraMessageBoxForm, DialogResult>(form =>
            {
                captions = form.Controls.OfType<SimpleButton>().Select(b => b.Text).ToArray();
                answer(form);
            }, () => GuiUtil.ShowMessageBox(null, new string('x', 13000), "Caption",
                new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, MessageBoxIcon.Question,
                DialogResult.Yes, cancelButton, new Dictionary<DialogResult, string> { { DialogResult.Yes, "Proceed" } }));
        }

        [Fact]
        public void CustomCaptionsAndClickedButtonAnswer()
        {
            var result = Show(DialogResult.Cancel, form => form.Controls.OfType<SimpleButton>().Single(b => b.DialogResult == DialogResult.No).PerformClick());
            Assert.Equal(DialogResult.No, result);
            // Only Yes takes a custom caption; the other buttons keep their standard texts.
            Assert.Equal(new[] { "Proceed", "No", "Cancel" }, captions);
            var args = (XtraMessageBoxArgs)null;
            // The form's Tag holds the XtraMessageBoxArgs, whose Text is what the box shows. 13000
            // characters are cut to 12000, made of 11997 characters plus "...".
            UiTestUtil.WhenShown<XtraMessageBoxForm, DialogResult>(form => { args = (XtraMessageBoxArgs)form.Tag; form.Close(); },
                () => GuiUtil.ShowMessageBox(null, new string('x', 13000), "C", MessageBoxButtons.OK, MessageBoxIcon.None));
            Assert.Equal(12000, args.Text.Length);
            Assert.EndsWith("...", args.Text);
        }

        [Fact]
        public void EscapeGivesTheCancelButtonElseNoElseTheLastButton()
        {
            // Escape returns the given cancel button, Ignore, even though Ignore is not one of the
            // shown buttons.
            Assert.Equal(DialogResult.Ignore, Show(DialogResult.Ignore, form => UiTestUtil.PressKey(form, Keys.Escape)));
            DialogResult Escape(System.Func<DialogResult> show) =>
                UiTestUtil.WhenShown<XtraMessageBoxForm, DialogResult>(form => UiTestUtil.PressKey(form, Keys.Escape), show);
            // SaveDataQuestion answers Cancel to Escape. A Yes/No box without a cancel button
            // answers No, and an OK-only box answers OK, its last button.
            Assert.Equal(DialogResult.Cancel, Escape(() => GuiUtil.SaveDataQuestion(null)));
            Assert.Equal(DialogResult.No, Escape(() => GuiUtil.ShowMessageBox(null, "text", "caption", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)));
            Assert.Equal(DialogResult.OK, Escape(() => GuiUtil.ShowMessageBox(null, "text", "caption", MessageBoxButtons.OK, MessageBoxIcon.Warning)));
        }

        [Fact]
        public void DeleteQuestionIsTrueOnlyOnOk()
        {
            // Clicking the accept button gives true. Escape gives false, and so does a null second
            // argument.
            Assert.True(UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(form => ((IButtonControl)form.AcceptButton).PerformClick(),
                () => GuiUtil.ShowDeleteMessageBox(null, true)));
            Assert.False(UiTestUtil.WhenShown<XtraMessageBoxForm, bool>(form => UiTestUtil.PressKey(form, Keys.Escape),
                () => GuiUtil.ShowDeleteMessageBox(null, null)));
        }

        [Fact]
        public void CallFromAnotherThreadGoesThroughTheMainForm()
        {
            var result = UiTestUtil.WhenShown<XtraMessageBoxForm, DialogResult>(form => form.Controls.OfType<SimpleButton>().Single().PerformClick(), () =>
            {
                // The box is requested from a thread-pool thread while the test thread keeps
                // pumping messages with DoEvents. That lets a box shown on the UI thread appear
                // and be clicked before the task completes.
                var task = Task.Run(() => GuiUtil.ShowWarningMessage(null, "warning", okOnly: true));
                while (!task.IsCompleted) Application.DoEvents();
                return task.Result;
            });
            Assert.Equal(DialogResult.OK, result);
        }

        [Fact]
        public void ConversionFallBacks()
        {
            // An undefined button value falls back to a lone OK. None has no system icon, and Hand
            // maps to SystemIcons.Error.
            Assert.Equal(new[] { DialogResult.OK }, ((MessageBoxButtons)99).ToDialogResults());
            Assert.Equal(new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }, MessageBoxButtons.AbortRetryIgnore.ToDialogResults());
            Assert.Null(MessageBoxIcon.None.ToSystemIcon());
            Assert.Same(SystemIcons.Error, MessageBoxIcon.Hand.ToSystemIcon());
        }
    }
}
