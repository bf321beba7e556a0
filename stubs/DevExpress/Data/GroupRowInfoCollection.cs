// Stand-in for DevExpress.Data.GroupRowInfoCollection: the group rows of a view in visible order.
using System.Collections.ObjectModel;

namespace DevExpress.Data
{
	public class GroupRowInfoCollection : Collection<GroupRowInfo>
	{
		internal int LevelCount { get; set; }

		/// <summary>True for a group of the deepest grouping level, whose children are data rows.</summary>
		public bool IsLastLevel(GroupRowInfo groupRow)
		{
			return groupRow.Level == LevelCount - 1;
		}
	}
}
