/*
 * Checks the control extensions of the UI layer. Calls made from a worker thread must run on the
 * thread that created the control. Calls on a disposed control, or made while the main form is
 * closing, must be skipped and return their type's default. A background task must be cancelled
 * when its control is disposed, and the search for nested controls must work with and without a
 * filter. The default filter must hide the discount service product. Calls that have to come from
 * a worker go through a helper that pumps window messages on the test thread, so marshalled calls
 * are served while it waits.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class ControlExtensionsTests
    {
        /// <summary>
        /// Runs the call on a pool thread and pumps the message loop on this thread until it
        /// finishes. A blocking wait would leave any call marshalled to this thread unserved, and
        /// the test would hang. An exception from the call comes out of Result wrapped in an
        /// AggregateException.
        /// </summary>
        private static T OnWorker<T>(Func<T> call)
        {
            var task = Task.Run(call);
            while (!task.IsCompleted)
                Application.DoEvents();
            return task.Result;
        }

        [Fact]
        public void InvokeIfNeededFromAWorkerRunsOnTheUiThread()
        {
            using (var control = new Control())
            {
                // Creates the handle on the test thread so the control belongs to it; every
                // marshalled call below is expected to report this thread's id.
                control.CreateControl();
                var ui = Thread.CurrentThread.ManagedThreadId;
                Func<int> thread = () => Thread.CurrentThread.ManagedThreadId;
                var threads = OnWorker(() =>
                {
                    // There is one slot per overload: an action, an action with an argument (1 is
                    // the slot index), a function, and a function with an argument whose object
                    // result is cast back. Adding 0 keeps slot 3 equal to the bare thread id.
                    var ran = new int[4];
                    control.InvokeIfNeeded(() => ran[0] = thread());
                    control.InvokeIfNeeded(i => ran[i] = thread(), 1);
                    ran[2] = control.InvokeIfNeeded(thread);
                    ran[3] = (int)control.InvokeIfNeeded<int, object>(i => thread() + i, 0);
                    return ran;
                });
                Assert.Equal(new[] { ui, ui, ui, ui }, threads);
                Assert.Equal(ui, OnWorker(() => { var ran = 0; control.InvokeAction(() => { ran = thread(); }); return ran; }));
            }
        }

        [Fact]
        public void DisposedControlOrClosingMainFormSkipTheAction()
        {
            // The control is not put in a using block, because the calls below need it already
            // disposed.
            var control = new Control();
            control.CreateControl();
            control.Dispose();
            var ran = false;
            control.InvokeIfNeeded(() => ran = true);
            control.InvokeIfNeeded(x => ran = x, true);
            // A skipped function is expected to return its result type's default: 0 for int, null
            // for string.
            Assert.Equal(0, control.InvokeIfNeeded(() => { ran = true; return 1; }));
            Assert.Null(control.InvokeIfNeeded<int, string>(x => { ran = true; return "x"; }, 1));
            Assert.False(ran);
            // IsClosing is a shared static flag, so the finally block resets it and later tests
            // are not affected.
            MainFormInstance.IsClosing = true;
            try { control.InvokeAction(() => { ran = true; }); }
            finally { MainFormInstance.IsClosing = false; }
            Assert.False(ran);
        }

        [Fact]
        public void BackgroundTaskRunsAndIsCancelledWhenItsControlGoes()
        {
            var control = new Control();
            var started = new ManualResetEventSlim();
            // The body waits up to five seconds for cancellation, then throws if it was requested,
            // so the task ends Canceled rather than Faulted.
            var task = control.StartBackgroundTask(context =>
            {
                started.Set();
                context.CancellationToken.WaitHandle.WaitOne(5000);
                context.CancellationToken.ThrowIfCancellationRequested();
            });
            Assert.True(started.Wait(5000));
            // Disposing the control is expected to cancel the token; waiting on a cancelled task
            // throws an AggregateException.
            control.Dispose();
            Assert.Throws<AggregateException>(() => task.Wait(5000));
            Assert.True(task.IsCanceled);
        }

        [Fact]
        public void NestedControlsAreFoundAtAnyDepthThroughTheFilter()
        {
            var inner = new TextBox { Tag = "wanted" };
            var top = new TextBox { Tag = "wanted" };
            var group = new GroupBox { Controls = { inner, new TextBox() } };
            var form = new Form { Controls = { new Panel { Controls = { group } }, top } };
            // The search order is not asserted: ordering by t == inner puts top (false) before
            // inner (true). The untagged box in the group fails the filter, while the call without
            // a filter counts all three boxes.
            Assert.Equal(new[] { top, inner }, form.GetNestedControls<TextBox>(t => t.Tag != null).OrderBy(t => t == inner));
            Assert.Equal(3, form.GetNestedControls<TextBox>().Count());
            form.Dispose();
        }

        [Fact]
        public void RoundingServiceFilterHidesOnlyTheDiscountService()
        {
            var discount = new Product { Id = PredefinedGuids.DISCOUNT_SERVICE_GUID.Id };
            var other = new Product { Id = Guid.NewGuid() };
            Assert.False(ControlExtensions.DefaultRoundingServiceFilter(discount));
            Assert.False(ControlExtensions.DefaultRoundingServiceFilter(new ProductNumCompletionData { Product = discount }));
            // A completion entry with no product is hidden too, while any other object, such as a
            // string, passes.
            Assert.False(ControlExtensions.DefaultRoundingServiceFilter(new ProductNumCompletionData()));
            Assert.True(ControlExtensions.DefaultRoundingServiceFilter(other));
            Assert.True(ControlExtensions.DefaultRoundingServiceFilter(new ProductNumCompletionData { Product = other }));
            Assert.True(ControlExtensions.DefaultRoundingServiceFilter("text"));
        }
    }
}
