using System.Threading.Tasks;
using System.Windows.Threading;

namespace BridaZa.Stuff.Services
{
    /// <summary>
    /// Waits on the UI thread for a task to end while the dispatcher keeps running, so the task's
    /// continuations on that thread still run; a fault of the task is thrown here.
    /// </summary>
    public static class TaskExtensions
    {
        public static void Await(this Task task)
        {
            if (!task.IsCompleted)
            {
                var frame = new DispatcherFrame();
                task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
                Dispatcher.PushFrame(frame);
            }
            task.GetAwaiter().GetResult();
        }
    }
}
