// Stand-in for Acr.UserDialogs: loading, progress and alert dialogs shown as open dialogs the person sees and may answer.
using System;
using StandIn.Host;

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
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IDisposable Alert(string message, string title = null, string okText = null);
    }

    public class ProgressDialog : OpenDialog, IProgressDialog
    {
        private int _percent;

        internal ProgressDialog(string title, Action onCancel, string button)
            : base(title, null, new[] { button }, answer => { onCancel?.Invoke(); return true; })
        {
        }

        public int PercentComplete
        {
            get => _percent;
            set
            {
                _percent = value;
                Message = value + "%";
            }
        }

        public void Dispose() => Dialogs.Close(this);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>
        /// This stub does nothing with the activity. In Acr.UserDialogs on Android, Init must be
        /// given the activity before any dialog can show.
        /// </summary>
        public static void Init(object activity)
        {
        }

        /// <summary>
        /// maskType is ignored in this stub, while the library uses it for the overlay behind the
        /// dialog.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
            => Create(title, onCancel, onCancel == null ? null : cancelText ?? "Cancel", show);

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
            => Create(title, onCancel, onCancel == null ? null : cancelText ?? "Cancel", show);

        private static ProgressDialog Create(string title, Action onCancel, string button, bool show)
        {
            var dialog = new ProgressDialog(title, onCancel, button);
            if (show)
                Dialogs.Show(dialog);
            return dialog;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
            => Create(string.IsNullOrEmpty(title) ? message : title + ": " + message, null, okText ?? "OK", true);
    }
}
