// Stand-in for UnityEngine.SceneManagement: one active scene; a load destroys the old scene's roots
// (DontDestroyOnLoad ones and assets survive), then raises sceneLoaded, where the host builds the new scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene("");
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Activate(sceneName);

        // Progress climbs to 0.9 over three frames; the scene is switched on the first frame after that
        // on which allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            loading.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            DestroyScene();
            return new AsyncOperation { prog = 1, finished = true };
        }

        internal static void Step()
        {
            if (loading.Count == 0) return;
            var op = loading[0];
            if (op.prog < 0.9f) { op.prog = Math.Min(0.9f, op.prog + 0.3f); return; }
            if (!op.allowSceneActivation) return;
            loading.RemoveAt(0);
            op.prog = 1;
            op.finished = true;
            try { Activate(op.scene); } catch (Exception e) { Engine.Report(e); }
        }

        static void Activate(string name)
        {
            DestroyScene();
            active = new Scene(name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        static void DestroyScene()
        {
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.par == null && !g.assetRoot && !g.keep) Engine.DestroyNow(g);
        }

        internal static void Reset()
        {
            active = new Scene("");
            loading.Clear();
        }
    }
}
