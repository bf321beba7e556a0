using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.UI.Common
{
	/// <summary>
	/// Each queued task gets its own thread. Nothing is queued, so no scheduled tasks are reported.
	/// </summary>
	internal sealed class ThreadPerTaskScheduler : TaskScheduler
	{
		/// <summary>Gets the tasks scheduled for execution on the scheduler.</summary>
		/// <returns>An empty list.</returns>
		protected override IEnumerable<Task> GetScheduledTasks()
		{
			return Enumerable.Empty<Task>();
		}

		/// <summary>Schedules the task to be executed on a dedicated thread.</summary>
		/// <param name="task">The task to execute.</param>
		protected override void QueueTask( Task task )
		{
			new Thread( () => TryExecuteTask( task ) )
			{
				// Background threads do not keep the process alive after the main thread ends.
				IsBackground = true
			}.Start();
		}

		/// <summary>Indicates whether the task can be executed synchronously on this thread.</summary>
		/// <returns>Always returns false.</returns>
		/// <param name="task">The task to execute.</param>
		/// <param name="taskWasPreviouslyQueued">Whether the task was previously queued.</param>
		protected override bool TryExecuteTaskInline( Task task, bool taskWasPreviouslyQueued )
		{
			// Tasks never run inline, so a task always runs on its own thread, even when waited
			// on.
			return false;
		}
	}
}
