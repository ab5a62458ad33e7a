using UnityEngine;

namespace RenteNor.Singleton
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>
        /// The live component of type T; if none exists, a new object named after T is made and kept
        /// across scene loads. Needs no Awake from subclasses.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
