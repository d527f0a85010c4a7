/*
 * Base for one-per-game MonoBehaviours. Register keeps the first instance across scene loads; for
 * any later one it destroys that object and returns false.
 */
using UnityEngine;

namespace Framework
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance { get { return _instance; } }

        public static bool IsValid { get { return _instance != null; } }

        protected bool Register()
        {
            if (IsValid && _instance != this)
            {
                Destroy(gameObject);
                return false;
            }
            _instance = (T)this;
            DontDestroyOnLoad(gameObject);
            return true;
        }
    }
}
