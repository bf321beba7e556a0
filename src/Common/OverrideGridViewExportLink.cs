/*
 * Export link that drops cached rows outside the descriptor's FirstRow..EndRow range before the
 * cache height is computed. Out-of-range data rows are removed. So is every bottom-level group
 * whose children are all removed. So is every ancestor group that has no kept bottom-level group
 * below it. The pruned handles replace fRows, keeping their order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.UI.Common
{
	internal sealed class OverrideGridViewExportLink : GridViewExportLink
	{
		/// <summary>
		/// Supplies the FirstRow and EndRow bounds that decide which data rows stay.
		/// </summary>
		private readonly ExportPageDescriptor exportDescriptor;
		private readonly GridView view;
		
		public OverrideGridViewExportLink(BaseView view, IExportProvider provider, ExportPageDescriptor exportDescriptor)
			:base(view, provider)
		{
			this.exportDescriptor = exportDescriptor;
			this.view = (GridView)view;
		}

		/// <summary>
		/// The base call runs before ProcessRowsCache reads fRows, and again after it. That way the
		/// returned height is computed on the pruned row list.
		/// </summary>
		protected override int CalcCacheHeight()
		{
			base.CalcCacheHeight();
			ProcessRowsCache();
			return base.CalcCacheHeight();
		}

		private enum ListAction
		{
			Remove,
			Add
		}

		/// <summary>
		/// A candidate group is kept if any child handle is missing from rowsForDelete, which must
		/// be sorted for BinarySearch. Kept groups are collected first and removed after the loop,
		/// so bottomLevelGroups is not changed while it is being enumerated.
		/// </summary>
		private void CheckBottomLevelGroups(ICollection<int> bottomLevelGroups, List<int> rowsForDelete,
			ICollection<int> bottomLevelGroupsForLive)
		{
			var groupsWithKeptRows = new List<int>();

			foreach ( int groupRowInd in bottomLevelGroups )
			{
				bool strongGroup = true;
				int childCnt = view.GetChildRowCount( groupRowInd );
				for ( int childRowInd = childCnt - 1; childRowInd >= 0; childRowInd-- )
				{
					int childRowHandle = view.GetChildRowHandle( groupRowInd, childRowInd );
					if ( rowsForDelete.BinarySearch( childRowHandle ) < 0 )
					{
						strongGroup = false;
						break;
					}
				}

				if ( !strongGroup )
				{
					groupsWithKeptRows.Add( groupRowInd );
				}
			}

			foreach ( var rowInd in groupsWithKeptRows )
			{
				bottomLevelGroups.Remove( rowInd );
				if ( !bottomLevelGroupsForLive.Contains( rowInd ) )
				{
					bottomLevelGroupsForLive.Add( rowInd );
				}
			}
		}

		/// <summary>
		/// Adds or removes the group itself and then every ancestor, recursing until
		/// GetParentRowHandle returns int.MinValue at the top level.
		/// </summary>
		private void MoveToTopLevelGroup(ICollection<int> allGroups, ListAction action, int groupRowInd)
		{
			if ( action == ListAction.Add )
			{
				if ( !allGroups.Contains( groupRowInd ) )
				{
					allGroups.Add( groupRowInd );
				}
			}
			else if ( allGroups.Contains( groupRowInd ) )
			{
				allGroups.Remove( groupRowInd );
			}

			int parentGroupInd = view.GetParentRowHandle( groupRowInd );
			if ( parentGroupInd == int.MinValue )
			{
				return;
			}

			MoveToTopLevelGroup( allGroups, action, parentGroupInd );
		}

		/// <summary>
		/// The Remove pass runs after the Add pass. An ancestor shared by a deleted and a kept
		/// bottom-level group therefore ends up kept. For example, a parent with one emptied child
		/// and one live child survives.
		/// </summary>
		private void CheckTopLevelGroups(IEnumerable<int> bottomLevelGroupsForDelete, ICollection<int> topLevelGroupsForDelete,
			IEnumerable<int> bottomLevelGroupsForLive)
		{
			foreach ( int bottomLevelGroupInd in bottomLevelGroupsForDelete )
			{
				MoveToTopLevelGroup( topLevelGroupsForDelete, ListAction.Add, bottomLevelGroupInd );
			}

			foreach ( int bottomLevelGroupInd in bottomLevelGroupsForLive )
			{
				MoveToTopLevelGroup( topLevelGroupsForDelete, ListAction.Remove, bottomLevelGroupInd );
			}
		}

		private void ProcessRowsCache()
		{
			var rowsForDelete = new List<int>();
			var bottomLevelGroupsForDelete = new List<int>();
			var topLevelGroupsForDelete = new List<int>();
			var bottomLevelGroupsForLive = new List<int>();

			foreach ( int rowHandle in fRows )
			{
				if ( !view.IsDataRow( rowHandle ) )
				{
					continue;
				}

				// Both bounds are inclusive. Group rows were skipped above, so only data rows are
				// tested.
				bool outsideDescriptorRange = rowHandle < exportDescriptor.FirstRow || rowHandle > exportDescriptor.EndRow;
				int parentHandle = view.GetParentRowHandle( rowHandle );

				if ( outsideDescriptorRange )
				{
					rowsForDelete.Add( rowHandle );
					if ( !bottomLevelGroupsForDelete.Contains( parentHandle ) )
					{
						bottomLevelGroupsForDelete.Add( parentHandle );
					}
				}
				else if ( !bottomLevelGroupsForLive.Contains( parentHandle ) )
				{
					bottomLevelGroupsForLive.Add( parentHandle );
				}
			}

			// Sorted so CheckBottomLevelGroups can BinarySearch child handles.
			rowsForDelete.Sort();
			CheckBottomLevelGroups( bottomLevelGroupsForDelete, rowsForDelete, bottomLevelGroupsForLive );

			bottomLevelGroupsForDelete.Sort();
			CheckTopLevelGroups( bottomLevelGroupsForDelete, topLevelGroupsForDelete, bottomLevelGroupsForLive );

			// Bottom-level groups also appear in topLevelGroupsForDelete, because
			// MoveToTopLevelGroup adds the group itself. The resulting duplicates do not affect
			// the BinarySearch filter.
			rowsForDelete.AddRange( bottomLevelGroupsForDelete );
			rowsForDelete.AddRange( topLevelGroupsForDelete );
			rowsForDelete.Sort();

			var newRows = new ArrayList( fRows.Count );
			foreach ( int rowHandle in fRows )
			{
				if ( rowsForDelete.BinarySearch( rowHandle ) >= 0 )
				{
					continue;
				}

				newRows.Add( rowHandle );
			}

			fRows = newRows;
		}
	}
}
