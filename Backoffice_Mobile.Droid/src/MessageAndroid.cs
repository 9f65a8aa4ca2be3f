using System;
using Backoffice_Mobile.ToastMessage;

namespace Backoffice_Mobile.Droid
{
    /// <summary>
    /// Toasts and the loading indicator. With no screen here, each is printed as one line; the last
    /// toast and whether loading shows are kept for whoever checks the screen.
    /// </summary>
    public class MessageAndroid : IMessage
    {
        public string LastToast { get; private set; }

        public bool IsLoading { get; private set; }

        public void LongAlert(string message)
        {
            Toast(message);
        }

        public void ShortAlert(string message)
        {
            Toast(message);
        }

        public void ShowLoading(string loadingText = null)
        {
            IsLoading = true;
            Console.WriteLine($"[loading] {loadingText ?? "Loading..."}");
        }

        public void HideLoading()
        {
            if (!IsLoading)
            {
                return;
            }
            IsLoading = false;
            Console.WriteLine("[loading] done");
        }

        private void Toast(string message)
        {
            LastToast = message;
            Console.WriteLine($"[toast] {message}");
        }
    }
}
