// Stand-in for the Unity engine's scene manager, Application and UnityEvent. A scene's objects come
// from the builder the host registered for it (Engine.RegisterScene); loads and unloads happen at
// the start of the next frame, as the engine's asynchronous operations do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name { get { return m_Data == null ? null : m_Data.name; } }
        public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }
        public GameObject[] GetRootGameObjects() { return m_Data == null ? new GameObject[0] : m_Data.roots.ToArray(); }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Data == null ? 0 : m_Data.GetHashCode(); }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in Engine.s_Loaded)
                if (s.name == name)
                    return new Scene(s);
            return new Scene(null);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            Engine.s_ActiveScene = scene.m_Data;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueLoad(sceneName, -1, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Engine.QueueLoad(null, sceneBuildIndex, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            return s.isLoaded ? Engine.QueueUnload(s.m_Data) : null;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void RaiseUnloaded(Scene scene)
        {
            sceneUnloaded?.Invoke(scene);
        }
    }
}

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Danish = 7, English = 10, Unknown = 43 }
    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>From the PERSISTENT_DATA_PATH setting, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamePlayer");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Danish and English are recognised here, and every other language comes back
                // as Unknown. Unity maps many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "da": return SystemLanguage.Danish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// This always reports a local network connection here. Unity reports the device's actual
        /// state, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Opened URLs are only logged; there is no browser or other app here.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadSceneAsync(index, SceneManagement.LoadSceneMode.Single);
        }

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // Calls a scene sets up (an object and a method name, with an optional argument), which the
        // engine keeps with the object and points at the copies when the object is instantiated.
        internal List<KeyValuePair<Object, KeyValuePair<string, object>>> m_Persistent = new List<KeyValuePair<Object, KeyValuePair<string, object>>>();

        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            m_Persistent.Add(new KeyValuePair<Object, KeyValuePair<string, object>>(target, new KeyValuePair<string, object>(methodName, argument)));
        }

        // A call without an argument of its own gets the event's argument, as a dynamic call does.
        protected void InvokePersistent(object eventArgument)
        {
            foreach (KeyValuePair<Object, KeyValuePair<string, object>> call in m_Persistent.ToArray())
            {
                Object target = call.Key;
                object argument = call.Value.Value ?? eventArgument;
                if (target == null)
                    continue;
                MethodInfo m = Engine.FindMethod(target.GetType(), call.Value.Key, argument);
                if (m == null)
                    m = target.GetType().GetMethod(call.Value.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null)
                    Debug.LogError("Missing method " + call.Value.Key + " on " + target.name);
                else
                    Engine.Call(target, m, argument);
            }
        }

        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.m_Persistent = new List<KeyValuePair<Object, KeyValuePair<string, object>>>();
            foreach (KeyValuePair<Object, KeyValuePair<string, object>> call in m_Persistent)
                copy.m_Persistent.Add(new KeyValuePair<Object, KeyValuePair<string, object>>((Object)remap(call.Key), call.Value));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(null);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }
}
