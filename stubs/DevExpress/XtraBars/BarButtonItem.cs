// Stand-in for DevExpress.XtraBars.BarButtonItem: a bar item that is clicked like a button.
namespace DevExpress.XtraBars
{
	public class BarButtonItem : BarItem
	{
		public BarButtonItem(BarManager manager, string caption) : base(manager, caption)
		{
		}
	}
}
