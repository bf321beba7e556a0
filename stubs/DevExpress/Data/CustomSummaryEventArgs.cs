// Stand-in for DevExpress's DevExpress.Data.CustomSummaryEventArgs: the handler type of custom summaries; the
// stand-in computes no summaries and keeps the handlers for the export.
using System;

namespace DevExpress.Data
{
	public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

	public class CustomSummaryEventArgs : EventArgs
	{
	}
}
