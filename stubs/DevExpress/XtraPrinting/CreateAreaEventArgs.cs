// Stand-in for DevExpress's DevExpress.XtraPrinting.CreateAreaEventArgs: the graph a link draws an area into.
using System;

namespace DevExpress.XtraPrinting
{
	public delegate void CreateAreaEventHandler(object sender, CreateAreaEventArgs e);

	public class CreateAreaEventArgs : EventArgs
	{
		public CreateAreaEventArgs(BrickGraphics graph)
		{
			Graph = graph;
		}

		public BrickGraphics Graph { get; }
	}
}
