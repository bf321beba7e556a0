using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brarovo.BackApi.Core.BackgroundTask
{
	/// <summary>
	/// A background task bound to a control: disposing the control cancels the task.
	/// </summary>
	public class BackgroundTaskContext : IBackgroundTaskContext
	{
		private readonly CancellationTokenSource cancellation;

		/// <param name="control">The control the task works for.</param>
		/// <param name="cancellation">Cancels the task from outside too; null for none.</param>
		public BackgroundTaskContext(Control control, CancellationTokenSource cancellation)
		{
			this.cancellation = cancellation ?? new CancellationTokenSource();
			control.Disposed += (s, e) => this.cancellation.Cancel();
		}

		public CancellationToken CancellationToken => cancellation.Token;

		/// <summary>A task, not yet started, that runs the action with this context.</summary>
		public Task CreateTask(Action<IBackgroundTaskContext> action)
		{
			return new Task(() => action(this), CancellationToken);
		}
	}
}
