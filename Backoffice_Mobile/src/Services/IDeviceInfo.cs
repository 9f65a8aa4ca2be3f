/*
 * Supplies an identifier string for the current device.
 */
namespace Backoffice_Mobile.Services
{
    public interface IDeviceInfo
    {
        string GetIdentifier();
    }
}
