using UnityEngine;

/// <summary>
/// Adds its sound effects to SFXManager on Start and removes them on destroy; when persistent, it
/// survives scene loads.
/// </summary>
public class SFXList : MonoBehaviour {
	public SoundEffect[] soundEffects;
	public bool persistent;

	void Awake() {
        if(persistent)
			DontDestroyOnLoad(gameObject);
	}
	
	void Start() {
        SFXManager.AddSounds(soundEffects);
	}
	
	void OnDestroy() {
		SFXManager.RemoveSounds(soundEffects);
	}
}
