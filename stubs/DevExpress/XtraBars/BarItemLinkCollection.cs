// Stand-in for DevExpress.XtraBars.BarItemLinkCollection: the links of a menu; adding one raises the menu's LinkAdded.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars
{
	public class BarItemLinkCollection : Collection<BarItemLink>
	{
		private readonly PopupMenu owner;

		internal BarItemLinkCollection(PopupMenu owner)
		{
			this.owner = owner;
		}

		protected override void InsertItem(int index, BarItemLink item)
		{
			base.InsertItem(index, item);
			owner.OnLinkAdded(item);
		}
	}
}
