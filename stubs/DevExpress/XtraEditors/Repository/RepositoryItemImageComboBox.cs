// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox: the settings of an
// image combo box editor: its items (value, description, image index) and the image list.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemImageComboBox : RepositoryItem
	{
		public ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();

		/// <summary>An ImageList whose images the items show by ImageIndex.</summary>
		public object SmallImages { get; set; }
	}
}
