/*
 * Named group of SoundEffects that can be registered with or removed from SFXManager as a set, and
 * played by name or by reference. An unknown name or a null effect returns a new empty
 * SoundReference without calling SFXManager.
 */
using UnityEngine;

public class SoundCollection : ScriptableObject
{
	public SoundEffect[] soundEffects;
	
	public void LoadToManager()
	{
		SFXManager.AddSounds(soundEffects);
	}
	
	public void UnloadFromManager()
	{
		SFXManager.RemoveSounds(soundEffects);
	}
	
	public SoundEffect GetSound(string name)
	{
		for (int i = 0; i < soundEffects.Length; i++)
		{
			// Linear scan where the first match by name wins, so a duplicate name shadows any
			// later entry.
			if (soundEffects[i].name == name)
			{
				return soundEffects[i];
			}
		}
		
		return null;
	}
	
	public SoundReference PlaySound(string name, bool loop = false, float delay = 0, float pitch = 1, float pitchRange = 0, bool force = true, float volumeMultiplier = 1)
	{
		SoundEffect sound = GetSound(name);
		
		if (sound == null)
		{
			return new SoundReference();
		}
		
		// Looks the effect up locally, so it plays even if LoadToManager was never called on this
		// collection.
		return SFXManager.PlaySound(sound, loop, delay, pitch, pitchRange, force, volumeMultiplier);
	}
	
	public SoundReference PlaySound(SoundEffect s, bool loop = false, float delay = 0, float pitch = 1, float pitchRange = 0, bool force = true, float volumeMultiplier = 1)
	{
		if (s == null)
		{
			return new SoundReference();
		}
		
		return SFXManager.PlaySound(s, loop, delay, pitch, pitchRange, force, volumeMultiplier);
	}
}
