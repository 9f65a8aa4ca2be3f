/*
 * Shows long or short alerts and shows or hides a loading indicator.
 */
namespace Backoffice_Mobile.ToastMessage
{
    public interface IMessage
    {
        void LongAlert(string message);

        void ShortAlert(string message);

        void ShowLoading(string loadingText = null);

        void HideLoading();
    }
}
