// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemComboBox: the items a combo box offers.
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		public List<object> Items { get; } = new List<object>();
	}
}
