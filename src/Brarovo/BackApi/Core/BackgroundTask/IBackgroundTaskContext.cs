using System.Threading;

namespace Brarovo.BackApi.Core.BackgroundTask
{
	/// <summary>What a background task gets: the signal to stop.</summary>
	public interface IBackgroundTaskContext
	{
		/// <summary>Cancelled when the task must stop; the task then throws OperationCanceledException.</summary>
		CancellationToken CancellationToken { get; }
	}
}
