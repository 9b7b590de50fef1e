// Stand-in for Caliburn.Micro 3's Execute: runs work on the UI thread once the program has named it, else on the caller's thread.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Runs actions on the UI thread. Until <see cref="InitializeWithDispatcher"/> is called, every action runs
    /// on the caller's thread. Only InitializeWithDispatcher touches a WPF type, so the rest runs without WPF.
    /// </summary>
    public static class Execute
    {
        private static SynchronizationContext uiContext;
        private static int uiThreadId;

        /// <summary>
        /// Names the calling thread, whose dispatcher runs the windows, as the UI thread.
        /// </summary>
        public static void InitializeWithDispatcher()
        {
            uiContext = new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher);
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; runs it directly when already there or when no
        /// UI thread is set. An exception of the action is thrown to the caller.
        /// </summary>
        internal static void OnUIThread(Action action)
        {
            if (uiContext == null || Thread.CurrentThread.ManagedThreadId == uiThreadId)
            {
                action();
                return;
            }

            ExceptionDispatchInfo error = null;
            uiContext.Send(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
            }, null);
            error?.Throw();
        }

        /// <summary>
        /// Queues the action on the UI thread; the task ends when it has run. With no UI thread set, the action
        /// runs now on the caller's thread.
        /// </summary>
        internal static Task OnUIThreadAsync(Action action)
        {
            if (uiContext == null)
            {
                try
                {
                    action();
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }

            var done = new TaskCompletionSource<object>();
            uiContext.Post(state =>
            {
                try
                {
                    action();
                    done.SetResult(null);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }
    }
}
