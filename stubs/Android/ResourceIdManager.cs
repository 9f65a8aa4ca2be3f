// Stand-in for Android.Runtime.ResourceIdManager of Xamarin.Android (a device runtime, not to be
// had here). On a phone it copies the resource ids aapt gave this build into the Resource class;
// off a phone the ids in Resource.designer.cs are the only ones, so there is nothing to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
