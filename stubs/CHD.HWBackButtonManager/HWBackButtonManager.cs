// Stand-in for CHD.HWBackButtonManager: the app registers what the hardware back button does, by priority.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CHD.HWBackButtonManager
{
    public class BackButtonCallbackEvent
    {
        public BackButtonCallbackEvent(Func<bool> callback)
        {
            Callback = callback;
        }

        public Func<bool> Callback { get; }
    }

    public class HWBackButtonManager
    {
        private readonly SortedList<int, BackButtonCallbackEvent> _callbacks = new SortedList<int, BackButtonCallbackEvent>();

        public static HWBackButtonManager Current { get; } = new HWBackButtonManager();
        public static HWBackButtonManager Instance => Current;

        public void Init(BackButtonCallbackEvent callback, int priority) => _callbacks[priority] = callback;

        public void Reset() => _callbacks.Clear();

        /// <summary>Asks the callback of highest priority; true lets the back press go on to the system.</summary>
        public bool NotifyHWBackButtonPressed() => _callbacks.Count == 0 || _callbacks.Values.Last().Callback();
    }
}
