// Stand-in for DevExpress's ConvertEditValueEventArgs: a value that a handler may replace, marking it handled.
using System;

namespace DevExpress.XtraEditors.Controls
{
	public class ConvertEditValueEventArgs : EventArgs
	{
		public ConvertEditValueEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; set; }

		public bool Handled { get; set; }
	}
}
