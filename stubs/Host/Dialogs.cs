// Stand-in for the dialogs Android draws: each open dialog waits for the person to answer it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn.Host
{
    public class OpenDialog
    {
        private readonly Func<string, bool> _answer;

        public OpenDialog(string title, string message, IEnumerable<string> buttons, Func<string, bool> answer)
        {
            Title = title;
            Message = message;
            Buttons = (buttons ?? Enumerable.Empty<string>()).Where(b => !string.IsNullOrEmpty(b)).ToList();
            _answer = answer;
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public List<string> Buttons { get; }
        /// <summary>A prompt takes any text as its answer; other dialogs take one of their buttons.</summary>
        public bool TakesText { get; set; }

        /// <summary>Answers the dialog; false when the answer is not one it takes.</summary>
        public bool Answer(string text)
        {
            if (_answer == null || (!TakesText && !Buttons.Contains(text)))
                return false;
            if (!_answer(text))
                return false;
            Dialogs.Close(this);
            return true;
        }

        public override string ToString() =>
            string.Join(" | ", new[] { Title, Message }.Where(s => !string.IsNullOrEmpty(s)))
            + (Buttons.Count > 0 ? " [" + string.Join("] [", Buttons) + "]" : "")
            + (TakesText ? " (text)" : "");
    }

    public static class Dialogs
    {
        private static readonly List<OpenDialog> _open = new List<OpenDialog>();

        public static IReadOnlyList<OpenDialog> Open
        {
            get { lock (_open) return _open.ToList(); }
        }

        public static void Show(OpenDialog dialog)
        {
            lock (_open)
                if (!_open.Contains(dialog))
                    _open.Add(dialog);
        }

        public static void Close(OpenDialog dialog)
        {
            lock (_open)
                _open.Remove(dialog);
        }
    }
}
