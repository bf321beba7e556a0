// Stand-in for DevExpress.XtraBars.BarItemLink: one appearance of a bar item in a menu.
namespace DevExpress.XtraBars
{
	public class BarItemLink
	{
		internal BarItemLink(BarItem item)
		{
			Item = item;
		}

		public BarItem Item { get; }
	}
}
