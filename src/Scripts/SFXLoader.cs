using UnityEngine;

/// <summary>
/// Loads each sound collection into the manager on Start and unloads each on destroy. When
/// persistent, it keeps them registered across scene loads.
/// </summary>
public class SFXLoader : MonoBehaviour {
    public SoundCollection[] collections;
    public bool persistent;

    void Awake() {
        if(persistent)
            DontDestroyOnLoad(gameObject);
    }

    void Start () {
        for(int i = 0; i < collections.Length; ++i) {
            collections[i].LoadToManager();
        }
    }

    void OnDestroy() {
        for(int i = 0; i < collections.Length; ++i) {
            collections[i].UnloadFromManager();
        }
    }
}
