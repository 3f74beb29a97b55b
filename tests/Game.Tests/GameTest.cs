using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

// One engine and one game per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test boots the program as the README starts it, on a fresh PERSISTENT_DATA_PATH, and
    /// drives it with the program's own commands.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataPath;

        protected GameTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "copter-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            Host.Start();
            Run("wait 1.5");
        }

        /// <summary>Runs command lines, one a line, and returns what they printed.</summary>
        protected string Run(string commands)
        {
            string output = "";
            foreach (string line in commands.Split('\n'))
                if (line.Trim().Length > 0)
                    output += Host.Run(line.Trim());
            return output;
        }

        /// <summary>Quits and starts the program again on the same saved data.</summary>
        protected void Restart()
        {
            Run("quit");
            Host.Start();
            Run("wait 1.5");
        }

        protected static GameManager Game => GameManager.Instance;

        public void Dispose()
        {
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
