/*
 * Component that attaches a context menu with Create, Edit and DeleteOrRestore items to a
 * GridView. Init must run first: it creates the BarManager and PopupMenu, adds the three items and
 * subscribes to PopupMenuShowing. Each time the grid asks for a menu, the items are enabled or
 * disabled and captioned from the selected and focused rows and the click location. The menu is
 * then shown at the click point. Every link added to the menu has its item's click routed to
 * BarItemClicked, together with the key found in barItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.UI.Common.Properties;
using Brarovo.Windows.Forms.Controls.BrarovoGrid;

namespace Brarovo.UI.Common.Popup
{
	public class CrudPopupMenu : Component
	{
		/// <summary>
		/// Set on the first Dispose call, so any later call returns at once.
		/// </summary>
		private bool disposed;
		private readonly IContainer container;
		private PopupMenu popupMenu;
		private BarManager barManager;
		private GridView gridView;
		/// <summary>
		/// Maps keys to menu items. UpdateItems looks up the known keys here, and Item_ItemClick
		/// searches the values to report a key.
		/// </summary>
		private IDictionary<string, BarItem> barItems = new Dictionary<string, BarItem>();

		/// <summary>
		/// Событие клика на пункте котекстного меню.
		/// </summary>
		[Description("Событие клика на пункте котекстного меню.")]
		public event EventHandler<BarItemEventArgs> BarItemClicked;

		/// <summary>
		/// The key is null when no entry in barItems maps to the clicked item.
		/// </summary>
		public class BarItemEventArgs : EventArgs
		{
			private readonly BarItem barItem;
			private readonly string barItemKey;

			public BarItemEventArgs(BarItem barItem, string barItemKey)
			{
				this.barItem = barItem;
				this.barItemKey = barItemKey;
			}

			public BarItem BarItem
			{
				get { return barItem; }
			}

			public string BarItemKey
			{
				get { return barItemKey; }
			}
		}

		public static class KnownBarItems
		{
			public static readonly String Create = "Create";
			public static readonly String Edit = "Edit";
			public static readonly String DeleteOrRestore = "DeleteOrRestore";
		}

		public CrudPopupMenu()
		{
		}

		/// <summary>
		/// A null container throws. The container is also handed to the BarManager created in Init.
		/// </summary>
		public CrudPopupMenu(IContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}

			this.container = container;
			container.Add(this);
		}

		~CrudPopupMenu()
		{
			Dispose(false);
		}

		/// <summary>
		/// Only the disposing path unsubscribes from the grid and disposes the menu and manager.
		/// The finalizer path goes straight to base.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposed )
			{
				return;
			}

			disposed = true;
			if ( disposing )
			{
				if ( gridView != null )
				{
					gridView.PopupMenuShowing -= gridView_PopupMenuShowing;
				}
				barItems = null;
				gridView = null;
				popupMenu?.Dispose();
				popupMenu = null;
				barManager?.Dispose();
				barManager = null;
				GC.SuppressFinalize( this );
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Adds the focused row to the selection, so it counts even when nothing is selected. Null
		/// rows are dropped and repeats are removed.
		/// </summary>
		private IEnumerable<Object> SelectedRecords
		{
			get
			{
				return gridView.GetSelectedRecords<Object>()
					.Union( gridView.GetFocusedRow().AsSequence() )
					.Where( row => row != null )
					.Distinct();
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<Object, Boolean> IsEditableRecordFunc { get; set; }

		[Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<IDeletable, Boolean> IsDeletableRecordFunc { get; set; }

		/// <summary>
		/// Must run before AddItem, RemoveItem or any menu display, because it creates popupMenu
		/// and barManager. LinkAdded is hooked before the default items are added, so their links
		/// also get the click handler.
		/// </summary>
		public void Init( GridView gv )
		{
			gridView = gv;
			barManager = container == null ? new BarManager() : new BarManager(container);
			barManager.Form = gridView.GridControl;

			popupMenu = new PopupMenu( barManager );
			popupMenu.LinkAdded += popupMenu_LinkAdded;

			AddItem( KnownBarItems.Create, new BarButtonItem( barManager, Resources.Create ) );
			AddItem( KnownBarItems.Edit, new BarButtonItem( barManager, Resources.Edit ) );
			AddItem( KnownBarItems.DeleteOrRestore, new BarButtonItem( barManager, Resources.Delete ) );

			gridView.PopupMenuShowing += gridView_PopupMenuShowing;
		}

		/// <summary>
		/// A duplicate key makes barItems.Add throw after the item has already been put on the
		/// menu.
		/// </summary>
		public void AddItem( String key, BarItem barItem )
		{
			popupMenu.AddItem( barItem );
			barItems.Add( key, barItem );
		}

		/// <summary>
		/// ToArray snapshots the matching links, so ItemLinks is not changed while being
		/// enumerated. An unknown key returns false and changes nothing.
		/// </summary>
		public Boolean RemoveItem( String key )
		{
			BarItem barItem;
			if ( barItems.TryGetValue( key, out barItem ) )
			{
				popupMenu.ItemLinks.OfType<BarItemLink>()
					.Where( link => link.Item == barItem )
					.ToArray()
					.ForEach( link => popupMenu.ItemLinks.Remove( link ) );
				barItems.Remove( key );
				return true;
			}
			return false;
		}

		private void UpdateItems( [CanBeNull] GridHitInfo hitInfo )
		{
			var records = SelectedRecords.ToArray();

			//редактирование доступно, только если нажали в строчке ТХ и выделена ровно одна строке
			ExecuteOnItemsIfPresent( item => item.Enabled = ((hitInfo == null || hitInfo.InRow) && (records.Length == 1 && (IsEditableRecordFunc == null || IsEditableRecordFunc( records[ 0 ] )))),
				KnownBarItems.Edit );

			var deletableRecords = records.OfType<IDeletable>().ToArray();
			var showRestoreCaption = (hitInfo == null || hitInfo.InRow) && deletableRecords.Any() && deletableRecords.All( rec => rec.Deleted );
			// The Restore caption needs at least one deletable record, all of them deleted.
			// Enabling needs the Deleted flags to take exactly one value. For example, one deleted
			// and one live record give two values and disable the item, and no IDeletable record
			// gives zero.
			bool deleteOrRestoreEnabled = (hitInfo == null || hitInfo.InRow)
				&& (deletableRecords.Select( rec => rec.Deleted ).Distinct().Count() == 1)
				&& (IsDeletableRecordFunc == null || deletableRecords.All( rec => IsDeletableRecordFunc( rec ) ));
			ExecuteOnItemsIfPresent( item =>
			{
				item.Caption = showRestoreCaption ? Resources.Restore : Resources.Delete;
				item.Enabled = deleteOrRestoreEnabled;
			}, KnownBarItems.DeleteOrRestore );
		}

		/// <summary>
		/// Keys missing from barItems, such as after RemoveItem, are skipped. Passing no key
		/// throws.
		/// </summary>
		private void ExecuteOnItemsIfPresent( Action<BarItem> action, params String[] keys )
		{
			if ( keys.Length == 0 )
			{
				throw new ArgumentException( "keys" );
			}

			BarItem item;
			foreach ( var key in keys )
			{
				if ( barItems.TryGetValue( key, out item ) )
				{
					action( item );
				}
			}
		}

		private void gridView_PopupMenuShowing( object sender, PopupMenuShowingEventArgs e )
		{
			// On a BrarovoGrid with a field chooser, column-panel clicks leave the menu to the
			// grid.
			if ( e.HitInfo.InColumnPanel )
			{
				var brarovoGrid = gridView.GridControl as BrarovoGrid;
				if ( brarovoGrid != null && brarovoGrid.UseFieldChooser )
				{
					return;
				}
			}

			UpdateItems( e.HitInfo );
			// HitPoint is in grid control coordinates, so it is converted to screen coordinates
			// for ShowPopup.
			popupMenu.ShowPopup( gridView.GridControl.PointToScreen( e.HitInfo.HitPoint ) );
		}

		private void popupMenu_LinkAdded( object sender, LinkEventArgs e )
		{
			e.Link.Item.ItemClick += Item_ItemClick;
		}

		/// <summary>
		/// The key is matched by reference on barItems values; FirstOrDefault gives null if there
		/// is no match.
		/// </summary>
		private void Item_ItemClick( object sender, ItemClickEventArgs e )
		{
			if ( BarItemClicked != null )
			{
				String key = barItems
					.Where( pair => pair.Value == e.Item )
					.Select( pair => pair.Key )
					.FirstOrDefault();
				BarItemClicked( this, new BarItemEventArgs( e.Item, key ) );
			}
		}
	}
}
