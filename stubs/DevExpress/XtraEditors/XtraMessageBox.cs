// Stand-in for the DevExpress message box form: a plain Form with the text, the icon and a button per answer.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public class XtraMessageBoxArgs
	{
		public XtraMessageBoxArgs(IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon, int defaultButtonIndex)
		{
			Owner = owner;
			Text = text;
			Caption = caption;
			Buttons = buttons;
			Icon = icon;
			DefaultButtonIndex = defaultButtonIndex;
		}

		public IWin32Window Owner { get; set; }
		public string Text { get; set; }
		public string Caption { get; set; }
		public DialogResult[] Buttons { get; set; }
		public Icon Icon { get; set; }
		public int DefaultButtonIndex { get; set; }
	}

	public class XtraMessageBoxForm : Form
	{
		private const int Margin = 12;

		public XtraMessageBoxForm()
		{
			KeyPreview = true;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			AutoScaleMode = AutoScaleMode.None;
		}

		public DialogResult ShowMessageBoxDialog(XtraMessageBoxArgs args)
		{
			Text = args.Caption;
			var x = Margin;
			if (args.Icon != null)
			{
				Controls.Add(new PictureBox { Image = args.Icon.ToBitmap(), Location = new Point(Margin, Margin), Size = args.Icon.Size });
				x += args.Icon.Width + Margin;
			}
			var maxTextWidth = Math.Max(200, (MaximumSize.Width > 0 ? MaximumSize.Width : 800) - x - 3 * Margin);
			// Mono's auto-sized label does not wrap, so the text is measured wrapped at the box's maximum width;
			// past its maximum height the text scrolls.
			var maxTextHeight = Math.Max(50, (MaximumSize.Height > 0 ? MaximumSize.Height : 600) - (Height - ClientSize.Height) - 25 - 3 * Margin);
			var textSize = TextRenderer.MeasureText(args.Text, Font, new Size(maxTextWidth, 0), TextFormatFlags.WordBreak);
			if (textSize.Height > maxTextHeight)
				textSize = TextRenderer.MeasureText(args.Text, Font, new Size(maxTextWidth - SystemInformation.VerticalScrollBarWidth, 0), TextFormatFlags.WordBreak);
			Control label = new Label { Text = args.Text, Size = textSize };
			if (textSize.Height > maxTextHeight)
				label = new Panel { AutoScroll = true, Size = new Size(maxTextWidth, maxTextHeight), Controls = { label } };
			label.Location = new Point(x, Margin);
			Controls.Add(label);

			var buttons = new SimpleButton[args.Buttons.Length];
			for (var i = 0; i < buttons.Length; i++)
			{
				// Each caption is the DialogResult name as it stands, such as Yes or Cancel, while
				// DevExpress takes its message box button captions from its localizer.
				buttons[i] = new SimpleButton { DialogResult = args.Buttons[i], Text = args.Buttons[i].ToString(), Size = new Size(80, 25) };
				// Added to the form itself, so that ControlAdded handlers see each button.
				Controls.Add(buttons[i]);
			}
			var top = Math.Max(label.Bottom, Margin + (args.Icon?.Height ?? 0)) + Margin;
			var buttonsWidth = 0;
			foreach (var button in buttons)
				buttonsWidth += button.Width + Margin / 2;
			var width = Math.Max(label.Right + Margin, buttonsWidth + 2 * Margin);
			var left = (width - buttonsWidth) / 2;
			foreach (var button in buttons)
			{
				button.Location = new Point(left, top);
				left += button.Width + Margin / 2;
			}
			ClientSize = new Size(width, top + 25 + Margin);

			var defaultIndex = args.DefaultButtonIndex;
			if (defaultIndex >= 0 && defaultIndex < buttons.Length)
			{
				AcceptButton = buttons[defaultIndex];
				ActiveControl = buttons[defaultIndex];
			}
			return ShowDialog(args.Owner);
		}
	}
}
