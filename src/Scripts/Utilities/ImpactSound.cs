/*
 * On each collision at least as fast as a fixed threshold, plays a randomly chosen named sound
 * with speed-scaled volume and gives the camera a small shake.
 */
using UnityEngine;

public class ImpactSound : MonoBehaviour {
    public SoundCollection collection;
    public string[] soundNames;
    public float minMagnitude, maxMagnitude;
    public float minVolume, maxVolume;

    protected Rigidbody _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision c)
    {
        if (soundNames.Length == 0)
            return;

        float magnitude = Vector3.Magnitude(c.relativeVelocity);

        // Impacts slower than 4 units per second are ignored, whatever minMagnitude is.
        if (magnitude < 4f)
            return;

        float volume = 1;
        // Volume stays 1 unless both ranges are increasing. Example: magnitudes 4 to 12 and
        // volumes 0.2 to 1 with an impact of 8 give lerper 0.5 and volume 0.6.
        if (maxMagnitude > minMagnitude && maxVolume > minVolume)
        {
            float lerper = Mathf.Clamp((magnitude - minMagnitude) / (maxMagnitude - minMagnitude), 0, 1);
            volume = Mathf.Lerp(minVolume, maxVolume, lerper);
        }

        // play impact sound
        if (collection != null)
            collection.PlaySound(soundNames[UnityEngine.Random.Range(0, soundNames.Length)], false, volumeMultiplier: volume);
        else
            SFXManager.PlaySound(soundNames[UnityEngine.Random.Range(0, soundNames.Length)], false, volumeMultiplier: volume);

        // shake
        CameraShake.Shake(new Vector2(0.05f, 0.05f), 0.1f, false);
    }
}
