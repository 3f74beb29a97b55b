// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered by the host
// (EngineHost.RegisterScene). A load takes effect at the end of the frame: every object not kept by
// DontDestroyOnLoad is destroyed, the scene becomes active and its builder runs in scene-building
// mode (no messages until it returns, then Awake/OnEnable for every active object).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        sealed class Entry
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        static readonly List<Entry> scenes = new List<Entry>();
        static Scene active = new Scene { name = "" };
        static Entry pending;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => Request(scenes.Find(s => s.buildIndex == sceneBuildIndex), sceneBuildIndex.ToString(), null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Request(scenes.Find(s => s.name == sceneName), sceneName, op);
            return op;
        }

        static void Request(Entry entry, string what, AsyncOperation op)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = entry;
            pendingOperation = op;
        }

        internal static void Register(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(s => s.name == name || s.buildIndex == buildIndex);
            scenes.Add(new Entry { name = name, buildIndex = buildIndex, build = build });
        }

        // Runs at the end of a frame; true when a scene was loaded.
        internal static bool RunPendingLoad()
        {
            if (pending == null) return false;
            Entry entry = pending;
            AsyncOperation op = pendingOperation;
            pending = null;
            pendingOperation = null;
            Load(entry);
            if (op != null) op.isDone = true;
            return true;
        }

        internal static void LoadNow(int buildIndex)
        {
            Entry entry = scenes.Find(s => s.buildIndex == buildIndex);
            if (entry == null) throw new InvalidOperationException("No scene registered with build index " + buildIndex);
            pending = null;
            pendingOperation = null;
            Load(entry);
        }

        static void Load(Entry entry)
        {
            Engine.DestroyRoots(false);
            active = new Scene { name = entry.name };
            Engine.Suspend();
            try
            {
                entry.build();
            }
            finally
            {
                Engine.Resume();
            }
        }

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { name = "" };
            pending = null;
            pendingOperation = null;
        }
    }
}
