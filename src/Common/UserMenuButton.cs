using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Brarovo.UI.Common.ControlExtentions;
using Brarovo.UI.Common.Properties;

namespace Brarovo.UI.Common
{
	/// <summary>
	/// Кнопка с контекстным меню, отображаемым по нажатию на кнопку
	/// </summary>
	public sealed class UserMenuButton : SimpleButton
	{
		public UserMenuButton()
		{
			InitializeComponent();
			Click += UserMenuButton_Click;
			Image = Resources.Down;
			ImageLocation = ImageLocation.MiddleRight;
		}

		private void UserMenuButton_Click(object sender, EventArgs e)
		{
			// Subscribers can cancel, and then no menu is shown.
			if (Opening != null)
			{
				var args = new CancelEventArgs();
				Opening(this, args);
				if (args.Cancel)
					return;
			}

			// A DevExpress PopupMenu takes priority over the built-in context menu.
			if (PopupMenu != null)
			{
				// Opens 2 pixels under the button, in parent coordinates converted to screen.
				var point = new Point(Location.X, Location.Y + Height + 2);
				PopupMenu.ShowPopup(Parent.PointToScreen(point));
			}
			else if (contextMenu.Items.Count > 0)
			{
				// Shown just below the left edge, or from the right edge if the menu would cross
				// the parent's right side.
				var location = new Point(0, Height);
				if (Parent != null)
				{
					if (Parent.Width < Location.X + contextMenu.Width)
						location.X = Width;
				}
				// Parent is dereferenced here even though the check above allows it to be null.
				contextMenu.ShowWithRightLimit(this, location, Parent.Width - Location.X);
			}
		}

		/// <summary>
		/// Контекстное меню, отображаемое по нажатию на кнопке
		/// </summary>
		[Browsable(true)]
		[Category("Braratro")]
		[Description("Контекстное меню, отображаемое по нажатию на кнопке")]
		public PopupMenu PopupMenu { get; set; }

		/// <summary>
		/// Событие перед показом контексного меню
		/// </summary>
		[Browsable(true)]
		[Category("Braratro")]
		[Description("Событие перед показом контексного меню")]
		public event CancelEventHandler Opening;

		/// <summary>
		/// См. <see cref="ContextMenuStrip.Items"/>
		/// </summary>
		[Obsolete("Нужно использовать элементы DevExpress вместо элементов WinForms")]
		public ToolStripItemCollection Items { get { return contextMenu.Items; } }

		/// <summary>
		/// Owns the context menu so that Dispose releases it.
		/// </summary>
		private IContainer components;
		private ContextMenuStrip contextMenu;

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			contextMenu = new ContextMenuStrip(components);
			SuspendLayout();
			contextMenu.Name = "contextMenu";
			contextMenu.Size = new Size(61, 4);
			ResumeLayout(false);
		}

		#endregion
	}
}
