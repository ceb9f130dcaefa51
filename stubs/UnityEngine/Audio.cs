// Stand-in for Unity's audio: sources, clips and the listener hold their state (nothing is heard);
// a source plays for its clip's length in unscaled time, as a real one would.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder clip from Resources lasts one second unless its data says otherwise.</summary>
		public float length { get; set; } = 1f;
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		/// <summary>
		/// playOnAwake starts nothing here; in Unity the clip plays when the source is enabled.
		/// </summary>
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;

		bool _playing, _paused;
		float _start, _pausedAt;

		/// <summary>From Play until the clip has run its length at this pitch (forever when looping); not while paused.</summary>
		public bool isPlaying
		{
			get { return _playing && !_paused && clip != null && (loop || (Time.unscaledTime - _start) * Mathf.Abs(pitch) < clip.length); }
		}

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			if (_paused && delay == 0f) _start += Time.unscaledTime - _pausedAt;
			else _start = Time.unscaledTime + delay;
			_playing = clip != null && enabled;
			_paused = false;
		}
		public void Stop() { _playing = _paused = false; }
		public void Pause() { if (isPlaying) { _paused = true; _pausedAt = Time.unscaledTime; } }
	}
}
