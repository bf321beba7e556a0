/*
 * Checks that ThreadPerTaskScheduler runs a started task on a background thread other than the
 * waiting one, so Wait does not execute it inline.
 */
using System.Threading;
using System.Threading.Tasks;
using Brarovo.UI.Common;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class ThreadPerTaskSchedulerTests
    {
        [Fact]
        public void TaskRunsOnItsOwnBackgroundThreadAndIsNotInlined()
        {
            var scheduler = new ThreadPerTaskScheduler();
            var waiter = Thread.CurrentThread.ManagedThreadId;
            var task = new Task<(int, bool)>(() => (Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsBackground));
            task.Start(scheduler);
            // If Wait ran the task inline, Item1 would equal waiter.
            task.Wait();
            Assert.NotEqual(waiter, task.Result.Item1);
            Assert.True(task.Result.Item2);
        }
    }
}
