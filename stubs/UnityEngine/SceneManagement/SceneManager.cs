// Stand-in for Unity's UnityEngine.SceneManagement: scenes come from a table the host gives (engine not available here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    /// <summary>
    /// Carries only a name and a build index; Unity's Scene also has members such as path, isLoaded
    /// and GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }

    }

    public static class SceneManager
    {
        // Build settings: name and root manifests of each scene, in build index order.
        static readonly List<KeyValuePair<string, string[]>> build = new List<KeyValuePair<string, string[]>>();
        static readonly List<KeyValuePair<AsyncOperation, int>> loading = new List<KeyValuePair<AsyncOperation, int>>();
        static Scene active;
        static bool loadedOnce;
        static int pending = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;


        public static void AddBuildScene(string name, params string[] roots) { build.Add(new KeyValuePair<string, string[]>(name, roots)); }

        public static void ClearBuildScenes() { build.Clear(); }

        public static Scene GetActiveScene() { return active; }

        // At the next frame's start; at once when no scene is loaded yet.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Check(sceneBuildIndex)) return;
            if (loadedOnce) pending = sceneBuildIndex;
            else Load(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!Check(sceneBuildIndex)) return null;
            var op = new AsyncOperation();
            loading.Add(new KeyValuePair<AsyncOperation, int>(op, sceneBuildIndex));
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

        static int IndexOf(string name)
        {
            int i = build.FindIndex(s => s.Key == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        static bool Check(int index)
        {
            if (index >= 0 && index < build.Count) return true;
            if (index >= build.Count) Debug.LogError("Cannot load scene: Invalid scene with build index " + index + ".");
            return false;
        }

        // Frame start: a pending load, then async loads (0.45 a frame up to 0.9, then activation when allowed).
        internal static void Frame()
        {
            if (pending >= 0)
            {
                int i = pending;
                pending = -1;
                Load(i);
            }
            foreach (var kv in loading.ToList())
            {
                var op = kv.Key;
                if (op.m_Progress < 0.9f) op.m_Progress = System.Math.Min(0.9f, op.m_Progress + 0.45f);
                else if (op.allowSceneActivation)
                {
                    loading.Remove(kv);
                    Load(kv.Value);
                    op.m_Progress = 1;
                    op.done = true;
                }
            }
        }

        static void Load(int index)
        {
            Application.mainThread = System.Environment.CurrentManagedThreadId;
            foreach (var go in GameObject.all.Where(g => g.transform.parent is null && !g.dontDestroy).ToList()) PlayerLoop.DestroyNow(go);
            if (!loadedOnce) Filler.RuntimeInit(RuntimeInitializeLoadType.BeforeSceneLoad);
            active = new Scene(build[index].Key, index);
            foreach (var root in Filler.Build(build[index].Value, null)) PlayerLoop.Wake(root);
            // Every load here reports LoadSceneMode.Single, since LoadScene and LoadSceneAsync
            // take no mode, unlike Unity's overloads that accept LoadSceneMode.Additive.
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            if (loadedOnce) return;
            loadedOnce = true;
            Filler.RuntimeInit(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        internal static void ResetState()
        {
            loading.Clear();
            active = default(Scene);
            loadedOnce = false;
            pending = -1;
            sceneLoaded = null;
        }
    }
}
