using UnityEngine;

namespace Survival.Management
{
    // managers: the one instance in the scene, found on first use
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                // found again once the last one was destroyed
                if (_instance == null)
                    _instance = FindObjectOfType<T>();
                return _instance;
            }
        }
    }
}
