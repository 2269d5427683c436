// Stand-in for Acr.UserDialogs, the phone's native dialogs: only the loading overlay the app calls.
// The overlay is state that the phone's screen (stubs/Platform) shows.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Loading(string title, Action onCancel);
        void ShowLoading(string title);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>The overlay's text while it is shown, else null.</summary>
        public static string LoadingText { get; private set; }
        public static Action CancelLoading { get; private set; }
        public static event EventHandler Changed;

        public void Loading(string title, Action onCancel)
        {
            LoadingText = title;
            CancelLoading = onCancel;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void ShowLoading(string title) => Loading(title, null);

        public void HideLoading() => Loading(null, null);
    }
}
