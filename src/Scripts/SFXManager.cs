/*
 * Holds the data types for sound playback. SoundEffect and SerializedSoundSettings hold serialised
 * clip data and settings. PlayingSound wraps one AudioSource and reference-counts plays of sounds
 * with limitAmount. SoundReference is a handle that stays valid only while its PlayingSound keeps
 * the id it had when the handle was made.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundEffect {
    public string name;
    public AudioClip sound;
    public bool limitAmount;
    public float volume = 1;
}

[System.Serializable]
public class SerializedSoundSettings {
    public bool loop;
    public float delay = 0;
    public float pitchRange = 0;
    public float pitch = 1;
	public bool force = true;
    public float volumeMultiplier = 1;
}

public struct SoundReference {
    internal int id;
    internal PlayingSound sound;

    public SoundReference(int i, PlayingSound s) {
        id = i;
        sound = s;
    }
    public bool active {
        // After the source is stopped (id -1) or reused under another id, the handle reports
        // inactive.
        get {return (sound != null && id == sound.id);}
    }
    public void Stop() {
        if(sound == null) return;
        // A stale handle does nothing, so it cannot stop whatever sound reused the source.
        if(sound.id != id) return;
        SFXManager.StopSound(sound);
    }
}

public class PlayingSound {
	protected AudioSource _source;

	public int id {get; protected set;}
	public LinkedListNode<PlayingSound> node {get; protected set;}
	public string name {get; protected set;}
	public int playCount {get; protected set;}
	public bool looping {get {return _source.loop;}}

	public PlayingSound(AudioSource s, LinkedListNode<PlayingSound> n) {
		node = n;
		_source = s;
		_source.playOnAwake = false;
		// The source stays disabled until the first Play.
		_source.enabled = false;
	}
    
	public void Play() {
		playCount += 1;
	}
	public void Play(SoundEffect s, float pitch, bool loop, int soundId, float delay, float volumeMultiplier) {
        // A limited sound that is already playing only gains a count and does not restart. After
        // two plays, one Stop leaves it playing and the second Stop silences it.
        if(s.limitAmount && playCount > 0) {
            playCount += 1;
            return;
        }
        
        id = soundId;
        name = s.name;
        _source.loop = loop;
		_source.enabled = true;
		_source.clip = s.sound;
        _source.volume = s.volume * volumeMultiplier;
        _source.pitch = pitch;
		playCount = 1;
        if(delay > 0)
            _source.PlayDelayed(delay);
        else
            _source.Play();
    }

	public void Stop() {
		// Reference-counted stop: the source halts only when the count reaches zero.
		playCount -= 1;
		if(playCount > 0) return;
		// Setting id to -1 makes every outstanding SoundReference inactive.
		id = -1;
		_source.Stop();
		_source.enabled = false;
	}
	
	public void FullStop() {
		// Ignores the count and stops at once.
		playCount = 0;
		id = -1;
		_source.Stop();
		_source.enabled = false;
	}

	public void Pause() {
		_source.Pause();
	}

	public void Resume() {
		_source.Play();
	}
}
