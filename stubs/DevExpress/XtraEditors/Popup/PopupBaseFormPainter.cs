// Stand-in for DevExpress.XtraEditors.Popup.PopupBaseFormPainter: paints a popup form; the base draws its border.
using System.Drawing;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupBaseFormPainter
	{
		public virtual void Draw(PopupFormGraphicsInfoArgs info)
		{
			var border = info.Bounds;
			border.Width--;
			border.Height--;
			info.Graphics.DrawRectangle(SystemPens.ControlDark, border);
		}
	}
}
