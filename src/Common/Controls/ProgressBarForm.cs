using System;
using System.Drawing;
using System.Threading;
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
		private volatile bool closeRequested;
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
		/// Shown until Cancel is pressed or CloseProgress is called, its owner disabled meanwhile. Not a modal
		/// loop: under Mono a modal form keeps the forms of every other thread from closing (Form.WmClose
		/// refuses while the active form is modal) and walks their list while those threads change it, so the
		/// export thread's form would never close. Here a quit that another thread's Application.ExitThread
		/// posts (under Mono) is handled as any other message.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			var ownerForm = owner == null ? null : FromHandle(owner.Handle);
			if (ownerForm != null)
				ownerForm.Enabled = false;
			try
			{
				Show(owner);
				while (!cancelPressed && !closeRequested)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				Hide();
			}
			finally
			{
				if (ownerForm != null)
					ownerForm.Enabled = true;
			}
			return cancelPressed ? DialogResult.Cancel : DialogResult.OK;
		}

		public void SetProgress(int progress)
		{
			var value = Math.Max(0, Math.Min(100, progress));
			RunOnFormThread(() => progressBar.Value = value);
		}

		public void CloseProgress()
		{
			closeRequested = true;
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
