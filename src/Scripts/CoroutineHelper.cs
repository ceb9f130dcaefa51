using System.Collections;
using UnityEngine;

// Runs coroutines for code that has no MonoBehaviour of its own, on a hidden object that survives scene loads.
public class CoroutineHelper : MonoBehaviour {
    protected static CoroutineHelper _instance;

    public static Coroutine ExecuteCoroutine(IEnumerator routine) {
        if(!_instance) {
            GameObject go = new GameObject("_coroutineHelper");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<CoroutineHelper>();
        }
        return _instance.StartCoroutine(routine);
    }
}
