using System;
using System.Windows.Forms;

namespace Brarovo.UI.Common
{
	public static class MainFormInvokeExtensions
	{
		/// <summary>
		/// Runs the function in the control's UI thread and returns its result.
		/// </summary>
		public static T InvokeAction<T>(this Control control, Func<T> func)
		{
			return (T)control.Invoke(func);
		}
	}
}
