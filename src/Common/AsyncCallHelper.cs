using System;
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.UI.Common.Helpers;

namespace Brarovo.UI.Common
{
    /// <summary>
    /// Runs a service call for a control: on success the call's answer is taken, on failure the
    /// server's error is shown over the control.
    /// </summary>
    public class AsyncCallHelper<T>
    {
        private readonly Control control;

        public AsyncCallHelper(Control control)
        {
            this.control = control;
        }

        /// <summary>True when the call succeeded; false after the error was shown.</summary>
        public bool Call(ServiceCall<T> call)
        {
            try
            {
                call.CallSync();
                return true;
            }
            catch (Exception e)
            {
                GuiUtil.ShowErrorMessage(control, e.Message);
                return false;
            }
        }
    }
}
