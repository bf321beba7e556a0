// Stand-in for DevExpress.XtraEditors.Popup.PopupLookUpEditForm: a borderless form under its lookup editor
// that paints the rows through the painter and view info its Create methods give; a click takes a row.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.Popup
{
	public class PopupLookUpEditForm : Form
	{
		private PopupBaseFormPainter painter;
		private PopupLookUpEditFormViewInfo viewInfo;

		public PopupLookUpEditForm(LookUpEdit ownerEdit)
		{
			OwnerEdit = ownerEdit;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			DoubleBuffered = true;
		}

		public LookUpEdit OwnerEdit { get; }

		public PopupLookUpEditFormViewInfo ViewInfo
		{
			get { return viewInfo ?? (viewInfo = (PopupLookUpEditFormViewInfo)CreateViewInfo()); }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		protected virtual PopupBaseFormPainter CreatePainter()
		{
			return new PopupLookUpFormPainter();
		}

		protected virtual PopupBaseFormViewInfo CreateViewInfo()
		{
			return new PopupLookUpEditFormViewInfo(this);
		}

		internal void ShowUnder(Control edit)
		{
			ViewInfo.CalcRows(edit.Width);
			Location = edit.PointToScreen(new Point(0, edit.Height));
			// This stub sizes the popup to hold every row, with no header row and no scroll bar,
			// whereas a DevExpress lookup popup shows at most its DropDownRows rows and scrolls
			// the rest.
			ClientSize = new Size(edit.Width, ViewInfo.Rows.Count * ViewInfo.RowHeight);
			Show(edit.FindForm());
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (painter == null)
				painter = CreatePainter();
			using (var cache = new GraphicsCache(e.Graphics))
				painter.Draw(new PopupFormGraphicsInfoArgs(ViewInfo, cache, ClientRectangle));
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var row = ViewInfo.Rows.Find(r => r.Bounds.Contains(e.Location));
			if (row != null)
				OwnerEdit.AcceptRow(row.RowIndex);
		}
	}
}
