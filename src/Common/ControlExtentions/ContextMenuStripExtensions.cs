using System.Drawing;
using System.Windows.Forms;

namespace Brarovo.UI.Common.ControlExtentions
{
	public static class ContextMenuStripExtensions
	{
		/// <summary>
		/// Shows the menu at the location in the control's coordinates, moved left so that its right
		/// edge does not pass rightLimit. The shown menu is moved, since its width is known only then.
		/// </summary>
		public static void ShowWithRightLimit(this ContextMenuStrip menu, Control control, Point location, int rightLimit)
		{
			menu.Show(control, location);
			int overflow = menu.Bounds.Right - control.PointToScreen(new Point(rightLimit, 0)).X;
			if (overflow > 0)
				menu.Location = new Point(menu.Left - overflow, menu.Top);
		}
	}
}
