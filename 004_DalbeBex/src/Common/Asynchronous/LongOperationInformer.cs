using System;
using System.Threading.Tasks;

namespace DalbeBex.Common.Asynchronous
{
    public class LongOperationInformer
    {
        /// <summary>
        /// This is a plain field with no locking, so the guards below assume all calls come from
        /// one thread.
        /// </summary>
        public bool IsWorking = false;

        /// <summary>
        /// Tworzy widok informujący użytkownika o tym aby poczekał na zakończenie długiej operacji.
        /// </summary>
        public LongOperationInformer ShowWaitView(Action configureView)
        {
            if (IsWorking == false)
            {
                if (configureView != null)
                    configureView();
            }
            return this;
        }

        /// <summary>
        /// Uruchamia długą operację po krótkim opóźnieniu
        /// </summary>
        public async Task Run(Action longOperation)
        {
            if (IsWorking == true)
            {
                return;
            }

            IsWorking = true;
            // Returns control to the caller first, giving a UI thread time to draw the wait view
            // before the operation starts.
            await Task.Delay(40);
            try
            {
                longOperation?.Invoke();
            }
            finally
            {
                // Cleared even when the operation throws, so later runs are not refused.
                IsWorking = false;
            }
        }

    }
}
