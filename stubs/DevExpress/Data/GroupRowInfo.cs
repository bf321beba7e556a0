// Stand-in for DevExpress.Data.GroupRowInfo: one group row of a grouped view (its handle, level and the data rows under it).
using System.Collections.Generic;

namespace DevExpress.Data
{
	public class GroupRowInfo
	{
		internal readonly List<GroupRowInfo> ChildGroups = new List<GroupRowInfo>();

		internal GroupRowInfo(GroupRowInfo parent, int level, object value)
		{
			ParentGroup = parent;
			Level = level;
			GroupValue = value;
		}

		/// <summary>The group row handle: -1, -2, ... in visible (depth-first) order.</summary>
		public int Handle { get; internal set; }

		public int Level { get; }

		public object GroupValue { get; }

		public GroupRowInfo ParentGroup { get; }

		/// <summary>The first data row handle under the group.</summary>
		public int ChildControllerRow { get; internal set; }

		public int ChildControllerRowCount { get; internal set; }

		public bool Expanded { get; set; }

		public bool ContainsControllerRow(int controllerRow)
		{
			return controllerRow >= ChildControllerRow && controllerRow < ChildControllerRow + ChildControllerRowCount;
		}
	}
}
