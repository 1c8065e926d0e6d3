// Stand-in for Acr.UserDialogs: loading, progress and alert dialogs kept in a list the host shows and the person answers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Alert(string message, string title = null, string okText = null);
    }

    /// <summary>A dialog on screen: its text and, for one the person can answer or cancel, what happens then.</summary>
    public class ProgressDialog : IProgressDialog
    {
        internal ProgressDialog(string title, Action onCancel, string cancelText, bool progress)
        {
            Title = title;
            OnCancel = onCancel;
            CancelText = cancelText ?? "Cancel";
            IsProgress = progress;
        }

        public string Title { get; set; }
        public int PercentComplete { get; set; }
        public bool IsProgress { get; }
        public bool IsShowing => UserDialogs.Open.Contains(this);
        public Action OnCancel { get; }
        public string CancelText { get; }
        public TaskCompletionSource<bool> Answered { get; } = new TaskCompletionSource<bool>();

        public void Show()
        {
            lock (UserDialogs.Open)
                if (!UserDialogs.Open.Contains(this))
                    UserDialogs.Open.Add(this);
        }

        public void Hide()
        {
            lock (UserDialogs.Open)
                UserDialogs.Open.Remove(this);
            Answered.TrySetResult(true);
        }

        public void Dispose() => Hide();
    }

    public class UserDialogs : IUserDialogs
    {
        /// <summary>Dialogs shown now, oldest first.</summary>
        public static readonly List<ProgressDialog> Open = new List<ProgressDialog>();

        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        public static void Init(object activity)
        {
        }

        private ProgressDialog _loading;

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
            => Create(title, onCancel, cancelText, show, false);

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
            => Create(title, onCancel, cancelText, show, true);

        private static ProgressDialog Create(string title, Action onCancel, string cancelText, bool show, bool progress)
        {
            var dialog = new ProgressDialog(title, onCancel, cancelText, progress);
            if (show)
                dialog.Show();
            return dialog;
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            _loading?.Hide();
            _loading = Create(title, null, null, true, false);
        }

        public void HideLoading() => _loading?.Hide();

        public IDisposable Alert(string message, string title = null, string okText = null)
            => Create(string.IsNullOrEmpty(title) ? message : title + ": " + message, null, okText ?? "OK", true, false);
    }
}
