// Stand-in for Unity's UnityEngine.SystemInfo (no engine here): the device id is a GUID kept under persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    var path = Path.Combine(Application.persistentDataPath, "deviceid.txt");
                    deviceId = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                    if (deviceId.Length == 0)
                    {
                        deviceId = Guid.NewGuid().ToString("N");
                        File.WriteAllText(path, deviceId);
                    }
                }
                return deviceId;
            }
        }
    }
}
