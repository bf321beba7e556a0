// Stand-in for DevExpress.XtraGrid.GridControl: a control that shows its main view over a data
// source (an IList or IListSource); mouse clicks go to the view.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	public partial class GridControl : Control, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;

		private object dataSource;
		private BaseView mainView;
		private int updateCount;

		public GridControl()
		{
			DoubleBuffered = true;
			ViewCollection = new ViewRepositoryCollection();
		}

		public ViewRepositoryCollection ViewCollection { get; }

		/// <summary>Setting it rebuilds the rows of every view.</summary>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				foreach (var view in ViewCollection)
					view.RefreshData();
				InvalidateView();
			}
		}

		public BaseView MainView
		{
			get { return mainView; }
			set
			{
				mainView = value;
				if (value != null && !ViewCollection.Contains(value))
					ViewCollection.Add(value);
				if (value != null && value.GridControl != this)
					value.GridControl = this;
				InvalidateView();
			}
		}

		public BaseView DefaultView => MainView;

		/// <summary>Stops redrawing until the matching EndUpdate.</summary>
		public void BeginUpdate() => updateCount++;

		public void EndUpdate()
		{
			if (updateCount > 0)
				updateCount--;
			InvalidateView();
		}

		internal void InvalidateView()
		{
			if (updateCount == 0)
				Invalidate();
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			(MainView as GridView)?.Draw(e.Graphics, ClientRectangle, Font);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			(MainView as GridView)?.OnGridMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			(MainView as GridView)?.OnGridMouseUp(e);
		}
	}
}
