using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brarovo.Framework.Common;

namespace Brarovo.UI.Common.Tests
{
    /// <summary>Helpers for tests that open real windows under Xvfb.</summary>
    internal static class UiTestUtil
    {
        /// <summary>The application's main form, created on the test thread.</summary>
        public static void EnsureMainForm()
        {
            if (MainFormInstance.MainForm == null || MainFormInstance.MainForm.IsDisposed)
            {
                var form = new Form();
                var handle = form.Handle;
                MainFormInstance.MainForm = form;
            }
        }

        /// <summary>Runs the action on the last shown form of type T (that matches, when a match is given) once it shows, then runs the blocking call.</summary>
        public static TResult WhenShown<T, TResult>(Action<T> onShown, Func<TResult> blockingCall, Func<T, bool> match = null) where T : Form
        {
            EnsureMainForm();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null)
                    return;
                timer.Stop();
                onShown(form);
            };
            timer.Start();
            try
            {
                return blockingCall();
            }
            finally
            {
                timer.Dispose();
            }
        }

        public static void PressKey(Control control, Keys key)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
        }
    }
}
