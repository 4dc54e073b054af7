using UnityEngine;
 
namespace Branevia.Pattern.Singleton
{
    /// <summary>
    /// Singleton for a certain resource. All components of the same type looks into the resource folder for its instance.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingletonResource<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    string desc = typeof(T).ToString();
                    _instance = Resources.Load<T>(typeof(T).ToString());
                    if (_instance == null)
                    {
                        Debug.LogErrorFormat("[SingletonResource] Could not find resource called {0}!", desc);
                    }
                }
                return _instance;
            }
        }
    }
}
