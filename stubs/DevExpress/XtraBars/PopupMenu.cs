// Stand-in for DevExpress.XtraBars.PopupMenu: a context menu of bar item links, shown as a Windows
// Forms context menu strip built from the items' captions and Enabled states.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	public class PopupMenu : Component
	{
		private ContextMenuStrip strip;

		public PopupMenu(BarManager manager)
		{
			ItemLinks = new BarItemLinkCollection(this);
		}

		public BarItemLinkCollection ItemLinks { get; }

		public event LinkEventHandler LinkAdded;

		/// <summary>Raised when the menu opens.</summary>
		public event EventHandler Popup;

		public BarItemLink AddItem(BarItem item)
		{
			var link = new BarItemLink(item);
			ItemLinks.Add(link);
			return link;
		}

		internal void OnLinkAdded(BarItemLink link) => LinkAdded?.Invoke(this, new LinkEventArgs(link));

		/// <summary>Opens the menu at a screen point.</summary>
		public void ShowPopup(Point screenPoint)
		{
			strip?.Dispose();
			strip = new ContextMenuStrip();
			foreach (var link in ItemLinks)
			{
				var menuItem = new ToolStripMenuItem(link.Item.Caption) { Enabled = link.Item.Enabled };
				var clicked = link;
				menuItem.Click += (s, e) => clicked.Item.OnClick(clicked);
				strip.Items.Add(menuItem);
			}
			Popup?.Invoke(this, EventArgs.Empty);
			strip.Show(screenPoint);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				strip?.Dispose();
			base.Dispose(disposing);
		}
	}
}
