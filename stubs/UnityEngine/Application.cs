// Stand-in for Unity's UnityEngine.Application and Debug. The product name is fixed; the persistent
// data path comes from the environment variable PERSISTENT_DATA_PATH, else ~/.copter. Debug output
// and opened URLs go to stderr.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string productName => "Copter";

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".copter");
            }
        }

        public static void OpenURL(string url)
        {
            Console.Error.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
