using System;
using System.Drawing;
using System.Windows.Forms;
using Brarovo.Framework.Properties;

namespace Brarovo.UI.Common.Controls
{
	/// <summary>
	/// A modal progress dialog with a Cancel button: ShowDialog returns Cancel when it is pressed and OK when
	/// the worker closes it. SetProgress and CloseProgress may be called from any thread.
	/// </summary>
	public class ProgressBarForm : Form, IProgressForm
	{
		private readonly object sync = new object();
		private readonly ProgressBar progressBar;
		private bool closeRequested;
		private bool cancelPressed;

		public ProgressBarForm()
		{
			Text = "Export to Excel";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ControlBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 80);
			progressBar = new ProgressBar { Location = new Point(12, 12), Size = new Size(296, 20) };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 44), Size = new Size(75, 25) };
			cancelButton.Click += (s, e) => cancelPressed = true;
			Controls.Add(progressBar);
			Controls.Add(cancelButton);
			CancelButton = cancelButton;
		}

		/// <summary>
		/// Cancel only when the Cancel button was pressed: a loop that ends otherwise (under Mono a quit that
		/// another thread's Application.ExitThread posts) shows the dialog again until the work is done.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			DialogResult result;
			do
			{
				result = base.ShowDialog(owner);
			}
			while (result != DialogResult.OK && !cancelPressed && !closeRequested);
			return cancelPressed ? DialogResult.Cancel : DialogResult.OK;
		}

		public void SetProgress(int progress)
		{
			var value = Math.Max(0, Math.Min(100, progress));
			RunOnFormThread(() => progressBar.Value = value);
		}

		public void CloseProgress()
		{
			lock (sync)
				closeRequested = true;
			RunOnFormThread(CloseIfRequested);
			// On the form's thread after the dialog has ended: pending messages are handled here, so that a
			// quit another thread's Application.ExitThread posted here (under Mono) ends no later dialog.
			if (!InvokeRequired && !Visible)
				Application.DoEvents();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			CloseIfRequested();
		}

		private void CloseIfRequested()
		{
			lock (sync)
			{
				if (closeRequested && Visible)
					DialogResult = DialogResult.OK;
			}
		}

		private void RunOnFormThread(Action action)
		{
			lock (sync)
			{
				if (IsDisposed || !IsHandleCreated)
					return;
				if (InvokeRequired)
					BeginInvoke(action);
				else
					action();
			}
		}
	}
}
