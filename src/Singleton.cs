/*
 * Gives each MonoBehaviour subclass T a scene instance that is found on first use and then cached.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T: MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // The scene is searched only while nothing is cached; if no T exists, an error is
                // logged and null is returned, so the search repeats on the next access.
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError("An instance of " + typeof(T) +
                       " is needed in the scene, but there is none.");
                }
            }

            return instance;
        }
    }
}
