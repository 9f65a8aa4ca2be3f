using System;
using System.IO;
using Backoffice_Mobile.Services;

namespace Backoffice_Mobile.Droid
{
    /// <summary>
    /// The device's identifier: this machine's id where the system keeps one, else its name.
    /// </summary>
    public class DeviceInfoAndroid : IDeviceInfo
    {
        public string GetIdentifier()
        {
            const string machineId = "/etc/machine-id";
            return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : Environment.MachineName;
        }
    }
}
