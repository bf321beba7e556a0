// Stand-in for DevExpress.XtraEditors.Controls.EditorButtonCollection: the buttons of a button editor;
// each addition rebuilds the editor's buttons.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
	public class EditorButtonCollection : Collection<EditorButton>
	{
		private readonly Action changed;

		internal EditorButtonCollection(Action changed)
		{
			this.changed = changed;
		}

		public void AddRange(EditorButton[] buttons)
		{
			foreach (var button in buttons)
				Items.Add(button);
			changed();
		}

		protected override void InsertItem(int index, EditorButton item)
		{
			base.InsertItem(index, item);
			changed();
		}
	}
}
