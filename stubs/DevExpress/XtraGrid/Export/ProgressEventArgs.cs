// Stand-in for DevExpress's DevExpress.XtraGrid.Export.ProgressEventArgs and ExportPhase: how far a grid export has got.
using System;

namespace DevExpress.XtraGrid.Export
{
	public enum ExportPhase
	{
		Link,
		Export
	}

	public class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(ExportPhase phase, int position)
		{
			Phase = phase;
			Position = position;
		}

		public ExportPhase Phase { get; }

		public int Position { get; }
	}
}
