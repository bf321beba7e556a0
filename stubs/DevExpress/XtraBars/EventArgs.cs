// Stand-in for DevExpress.XtraBars event arguments: LinkEventArgs (a link added to a menu) and
// ItemClickEventArgs (the clicked item and link).
using System;

namespace DevExpress.XtraBars
{
	public delegate void LinkEventHandler(object sender, LinkEventArgs e);

	public class LinkEventArgs : EventArgs
	{
		public LinkEventArgs(BarItemLink link)
		{
			Link = link;
		}

		public BarItemLink Link { get; }
	}

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link)
		{
			Item = item;
			Link = link;
		}

		public BarItem Item { get; }

		public BarItemLink Link { get; }
	}
}
