// Not Unity API: the host's hooks into the stand-in engine. The host (the example program, the tests)
// registers scene builders, builds assets, loads the first scene, steps the frame loop and delivers
// physics contacts.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // A scene's builder; it runs in scene-building mode: objects created inside get no messages
        // until it returns, then Awake+OnEnable (component order, creation order) for every object
        // active in hierarchy.
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            SceneManager.Register(name, buildIndex, build);
        }

        // Asset mode: every GameObject created inside is an asset (a prefab): it never gets messages,
        // is never found, listed or destroyed by a scene load; Object.Instantiate makes live copies.
        public static void BuildAssets(Action build)
        {
            Engine.assetMode++;
            try
            {
                build();
            }
            finally
            {
                Engine.assetMode--;
            }
        }

        // Loads the scene with build index 0 at once (outside any frame); then Step runs frames.
        public static void LoadFirstScene()
        {
            SceneManager.LoadNow(0);
        }

        // Runs that many frames, each advancing virtual time by deltaTime (scaled by Time.timeScale
        // for Time.deltaTime/time, unscaled for realtimeSinceStartup).
        public static void Step(int frames = 1, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Engine.Frame(deltaTime);
        }

        // Runs frames until that much unscaled time has passed.
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += deltaTime) Engine.Frame(deltaTime);
        }

        public static int FrameCount => Engine.frameCount;

        // The physics contact between a and b begins: OnTriggerEnter2D (with the other's Collider2D)
        // when either has a trigger Collider2D, else OnCollisionEnter2D (with a Collision2D), on both
        // objects' behaviours, disabled ones too.
        public static void BeginContact(GameObject a, GameObject b) => Contact(a, b, true);

        public static void EndContact(GameObject a, GameObject b) => Contact(a, b, false);

        static void Contact(GameObject a, GameObject b, bool begin)
        {
            if (IsTrigger(a) || IsTrigger(b))
            {
                string message = begin ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                Deliver(a, message, b.GetComponent<Collider2D>());
                Deliver(b, message, a.GetComponent<Collider2D>());
            }
            else
            {
                string message = begin ? "OnCollisionEnter2D" : "OnCollisionExit2D";
                Deliver(a, message, new Collision2D(b, a));
                Deliver(b, message, new Collision2D(a, b));
            }
        }

        static bool IsTrigger(GameObject go)
        {
            foreach (Collider2D c in go.GetComponents<Collider2D>())
                if (c.isTrigger) return true;
            return false;
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (b.awoken && !b.destroyed) Engine.Send(b, message, arg);
        }

        // Live root objects (scene and DontDestroyOnLoad), in creation order.
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                    if (go.transform.parent == null) yield return go;
            }
        }

        // For tests: destroys every live object at once, forgets the scenes, resets time and frame
        // count, clears pending loads and coroutines, reloads PlayerPrefs.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.Reload();
        }
    }
}
