namespace Backoffice_Mobile.Classes
{
    /// <summary>
    /// Price colours: a rise shows green and a fall red.
    /// </summary>
    public static class AppColors
    {
        public const string UpColor = "#2E7D32";
        public const string DownColor = "#C62828";
    }
}
