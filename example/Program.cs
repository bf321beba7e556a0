/*
 * Builds and runs a demo window for the UI library: a grid of five dishes grouped by category, a
 * Create/Edit/Delete popup on its rows that reports the clicked item, and a top panel with an
 * Actions menu button, whose one item exports the grid to Excel, next to a VAT invoice template
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brarovo.Configuration.DocumentNumeration;
using Brarovo.Framework.Common;
using Brarovo.UI.Common;
using Brarovo.UI.Common.Helpers;
using Brarovo.UI.Common.Popup;
using Brarovo.Windows.Forms.Controls.BrarovoGrid;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Example
{
	/// <summary>
	/// One grid row; its three public properties are what the grid's columns come from.
	/// </summary>
	public class Dish
	{
		public string Category { get; set; }
		public string Name { get; set; }
		public decimal Price { get; set; }
	}

	public static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for the UI thread.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			var form = new Form { Text = "Brarovo.UI.Common example", Size = new Size(720, 480) };
			// Registered as the application's main form, as MainFormInstance expects the
			// application to do at start.
			MainFormInstance.MainForm = form;

			var grid = new BrarovoGrid { Dock = DockStyle.Fill };
			var view = new BrarovoGridView();
			grid.MainView = view;
			grid.DataSource = new List<Dish>
			{
				new Dish { Category = "Soups", Name = "Borscht", Price = 4.5m },
				new Dish { Category = "Soups", Name = "Solyanka", Price = 5.2m },
				new Dish { Category = "Mains", Name = "Pelmeni", Price = 7.9m },
				new Dish { Category = "Mains", Name = "Stroganoff", Price = 11.4m },
				new Dish { Category = "Desserts", Name = "Syrniki", Price = 3.8m }
			};
			// Grouping by Category gives three groups here: Soups, Mains and Desserts. Groups
			// start collapsed, so ExpandAllGroups is needed to show their rows.
			view.Columns["Category"].GroupIndex = 0;
			view.ExpandAllGroups();

			// Right click on a row: Create / Edit / Delete.
			var crudMenu = new CrudPopupMenu();
			crudMenu.Init(view);
			crudMenu.BarItemClicked += (s, e) => GuiUtil.ShowInfoMessage(form, "Menu item: " + e.BarItemKey);

			// A menu button whose item exports the grid; without Excel the file is opened or listed.
			var barManager = new BarManager { Form = form };
			var menu = new PopupMenu(barManager);
			var exportItem = new BarButtonItem(barManager, "Export to Excel");
			exportItem.ItemClick += (s, e) => ExcelExportHelper.Export(new ExcelExportParams { DataSource = grid, Owner = form, Header = "Dishes" });
			menu.AddItem(exportItem);
			var menuButton = new UserMenuButton { Text = "Actions", PopupMenu = menu, Location = new Point(8, 8), Width = 100 };

			var template = new VatInvoiceTemplateEditControl { Location = new Point(120, 4) };
			template.SetData("P-1-2-3/D");

			// The editor sits 4 pixels down, so the panel leaves 4 below it too: a 30-pixel editor
			// gives 40, a 50-pixel one gives 58.
			var top = new Panel { Dock = DockStyle.Top, Height = Math.Max(40, template.Height + 8) };
			top.Controls.Add(menuButton);
			top.Controls.Add(template);
			// The grid is added before the panel, so the panel docks first and the Fill grid takes
			// only the space left below it.
			form.Controls.Add(grid);
			form.Controls.Add(top);
			Application.Run(form);
		}
	}
}
