// Stand-in for DevExpress.XtraBars.BarManager: owns the bar items created for it and the control they serve.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	public class BarManager : Component
	{
		public BarManager()
		{
		}

		public BarManager(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>The control whose menus the manager serves.</summary>
		public Control Form { get; set; }

		/// <summary>The items created for this manager, in creation order.</summary>
		public List<BarItem> Items { get; } = new List<BarItem>();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Items.ForEach(item => item.Dispose());
			base.Dispose(disposing);
		}
	}
}
