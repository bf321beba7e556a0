// Stand-in for DevExpress.XtraBars.BarItem: a command shown through links in bars and menus.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public abstract class BarItem : Component
	{
		protected BarItem(BarManager manager, string caption)
		{
			Caption = caption;
			manager?.Items.Add(this);
		}

		public string Caption { get; set; }

		public bool Enabled { get; set; } = true;

		public event ItemClickEventHandler ItemClick;

		/// <summary>Raises ItemClick as a click on the item does.</summary>
		public void PerformClick() => OnClick(null);

		internal void OnClick(BarItemLink link)
		{
			if (Enabled)
				ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
		}
	}
}
