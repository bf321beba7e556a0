// Stand-in for DevExpress.XtraEditors.Controls.ImageComboBoxItemCollection: the items of an image combo box.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
	public class ImageComboBoxItemCollection : Collection<ImageComboBoxItem>
	{
		/// <summary>Adds one item per member of the enum, in the order of their values, captioned with the member's name.</summary>
		public void AddEnum(Type enumType)
		{
			foreach (var value in Enum.GetValues(enumType))
				Add(new ImageComboBoxItem(Enum.GetName(enumType, value), value, -1));
		}
	}
}
