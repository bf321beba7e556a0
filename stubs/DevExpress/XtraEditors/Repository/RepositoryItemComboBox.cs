// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemComboBox: the items a combo box offers.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
	}
}
