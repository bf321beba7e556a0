// Stand-in for DevExpress.XtraEditors.Controls.ComboBoxItemCollection: the items a combo box offers.
using System.Collections;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
	public class ComboBoxItemCollection : Collection<object>
	{
		public void AddRange(ICollection items)
		{
			foreach (var item in items)
				Add(item);
		}
	}
}
