// Stand-in for Unity's SystemInfo: a phone's description; deviceUniqueIdentifier is an id made once
// and kept in a file under Application.persistentDataPath, so it stays the same between runs.
using System;
using System.IO;

namespace UnityEngine
{
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Application.persistentDataPath;
                string file = Path.Combine(dir, "device-id.txt");
                try
                {
                    if (File.Exists(file))
                    {
                        string id = File.ReadAllText(file).Trim();
                        if (id.Length > 0) return id;
                    }
                    Directory.CreateDirectory(dir);
                    string made = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, made);
                    return made;
                }
                catch (IOException) { return "00000000000000000000000000000000"; }
                catch (UnauthorizedAccessException) { return "00000000000000000000000000000000"; }
            }
        }
    }
}
