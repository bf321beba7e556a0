/*
 * Maps a data row handle to the handle of its last-level group in a grouped view. The constructor
 * collects the last-level groups once. Each lookup remembers the group it found, so consecutive
 * rows of the same group return without a search. A miss searches forward from the remembered
 * index and then wraps back to the start. Rows that no group contains yield int.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

namespace Brarovo.UI.Common
{
	// Kind of a hack to speed-up grouping export speed.
	internal sealed class LastLevelGroupRowsInfoCache
	{
		private readonly List<GroupRowInfo> lastLevelGroupRows;
		private int lastUsedGroupInd = -1;
		private GroupRowInfo lastUsedGroup;

		public LastLevelGroupRowsInfoCache(BaseView view)
		{
			GroupRowInfoCollection info = view.DataController.GroupInfo;
            
			lastLevelGroupRows = new List<GroupRowInfo>(info.Count);

			foreach ( GroupRowInfo groupInfo in info )
			{
				if ( info.IsLastLevel( groupInfo ) )
				{
					lastLevelGroupRows.Add( groupInfo );
				}
			}
		}

		private int FindParentGroupInListFragment(int dataRowHandle, int startIndex, int endIndex)
		{
			for ( int i = startIndex; i <= endIndex; i++ )
			{
				var group = lastLevelGroupRows[ i ];

				if ( group.ContainsControllerRow(dataRowHandle) )
				{
					lastUsedGroupInd = i;
					lastUsedGroup = group;
					return group.Handle;
				}
			}

			return int.MinValue;
		}

		private int FindParentGroup(int dataRowHandle)
		{
			// Searches forward from the group after the remembered one to the end. For example,
			// with five groups and index 2 remembered, this scans 3 to 4 and then 0 to 1.
			int parentGroupHandle = FindParentGroupInListFragment( dataRowHandle, Math.Min( lastUsedGroupInd + 1, lastLevelGroupRows.Count - 1 ), lastLevelGroupRows.Count - 1 );
			if ( parentGroupHandle != int.MinValue )
			{
				// FindParentGroupInListFragment has just set lastUsedGroup to the match, so this
				// equals parentGroupHandle.
				return lastUsedGroup.Handle;
			}

			// Wraps around to the groups before the remembered one, which GetParentRowHandle
			// already checked. With nothing remembered, index 0 is scanned again.
			parentGroupHandle = FindParentGroupInListFragment( dataRowHandle, 0, Math.Max( 0, lastUsedGroupInd - 1 ) );
			if ( parentGroupHandle != int.MinValue )
			{
				return lastUsedGroup.Handle;
			}

			return int.MinValue;
		}

		public int GetParentRowHandle(int dataRowHandle)
		{
			if ( lastUsedGroup != null && lastUsedGroup.ContainsControllerRow( dataRowHandle ) ) //quick hit check
			{
				return lastUsedGroup.Handle;
			}

			return FindParentGroup( dataRowHandle );
		}
	}
}
