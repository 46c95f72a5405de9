using UnityEngine;

namespace ValroLin
{
    /// <summary>
    /// One component of type T per scene: Instance finds the scene's T, or else creates one on a new
    /// GameObject, and keeps it until it is destroyed.
    /// </summary>
    public class MonoSingletone<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
