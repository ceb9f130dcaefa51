using System.Collections.Generic;
using UnityEngine;

public class _TEMP_IL2CPPAnimationFix
{
	protected static List<Animation>			_animations;
	
	public _TEMP_IL2CPPAnimationFix() {}
	
	// Unity has a bug with using multiple animation components for a single state,
	// and calling Animation.Blend more than once. This bug is only present on iOS
	// and when using the IL2CPP build method.
	// This method must be called at the END of a level; it removes every clip from the
	// registered Animation components.
	public static void CleanupAnimations()
	{
		if( _animations == null ) { return; }
		
		foreach( var a in _animations )
		{
			a.Stop();
			
			// Clips are collected first so that removing them does not change the states being
			// enumerated.
			var list	= new List<AnimationClip>(100);
			
			foreach( AnimationState state in a )
			{
				list.Add(state.clip);
			}
			
			foreach( var clip in list )
			{
				var c	= a.GetClip(clip.name);
				if( !c ) { continue; }
				a.RemoveClip(clip);
			}
		}
		// Registrations are dropped, so each Animation must be added again for the next level.
		_animations	= null;
	}
	
	/// <summary>
	/// Duplicates are not filtered.
	/// </summary>
	public static void AddAnimation(Animation a)
	{
		if( _animations == null ) { _animations = new List<Animation>(1000); }
		_animations.Add(a);
	}
}
