/*
 * Adapts a wrapped SZ3FacebookUser to the SZ3UserInfo shape. Identity fields are read through that
 * user, and per-level scores come from the shared SZ3Dynamo.scores table, keyed by the user's id.
 * Highest level and star totals are cached by RefreshScores, which runs when a user is passed to
 * the constructor and on every UpdateUser. The cached totals therefore stay as they are until the
 * next refresh, even if the score table changes. SZ3LocalUserInfo wraps the player on this device
 * but takes name, score, highest level and stars from local progress.
 */
using UnityEngine;

public class SZ3FacebookUserInfo : SZ3UserInfo
{
	protected int				_highestLevel;
	protected int				_stars;
	protected SZ3FacebookUser	_facebookUser;
	
	/// <summary>
	/// With no wrapped user, the identity getters yield null or false, and the indexer yields 0.
	/// </summary>
	public SZ3FacebookUserInfo()
	{
		_facebookUser = null;
	}
	
	public SZ3FacebookUserInfo(SZ3FacebookUser user)
	{
		_facebookUser = user;
		RefreshScores();
	}
	
	public override string id
	{
		get { return (_facebookUser == null ? null : _facebookUser.id); }
	}
	
	public override string firstName
	{
		get { return (_facebookUser == null ? null : _facebookUser.firstName); }
	}
	
	public override string lastName
	{
		get { return (_facebookUser == null ? null : _facebookUser.lastName); }
	}
	
	public override bool initialized
	{
		get { return (_facebookUser == null ? false : _facebookUser.initialized); }
	}
	
	public override Sprite image
	{
		get { return (_facebookUser == null ? null : _facebookUser.image); }
	}
	
	public override string fullName
	{
		get { return (_facebookUser == null ? null : _facebookUser.fullName); }
	}
	
	public override float this[LevelInfo l]
	{
		get {
			if( _facebookUser == null ) { return 0f; }
			if( SZ3Dynamo.scores == null ) { return 0f; }
			if( !SZ3Dynamo.scores.ContainsKey(id) ) {
				return 0f;
			}
			// Campaign levels (index >= 0) are keyed by their index, and single levels by
			// singleLevelPrefix plus levelId. These are the same keys RefreshScores reads.
			int levelIndex	= (l.index >= 0 ? l.index : SZ3PlayerScores.singleLevelPrefix + l.levelId);
			if( !SZ3Dynamo.scores[id].levelScores.ContainsKey(levelIndex) ) { return 0f; }
			return SZ3Dynamo.scores[id].levelScores[levelIndex];
		}
	}
	
	public override int highestLevel
	{
		get { return _highestLevel; }
	}
	
	public override int stars
	{
		get { return _stars; }
	}
	
	public SZ3FacebookUser facebookUser
	{
		get { return _facebookUser; }
	}
	
	public void UpdateUser(SZ3FacebookUser user)
	{
		_facebookUser = user;
		RefreshScores();
	}
	
	/// <summary>
	/// Stars are summed over both level lists, but only campaign levels move the highest level.
	/// </summary>
	public override void RefreshScores()
	{
		if( !SZ3Dynamo.scores.ContainsKey(id) ) {
			_highestLevel	= -1;
			_stars			= 0;
			return;
		}
		
		var scores	= SZ3Dynamo.scores[id].levelScores;
		
		if( scores.Count == 0 ) {
			_highestLevel	= -1;
			_stars			= 0;
			return;
		}

		var highestLevel= -1;
		_stars			= 0;
		var levels		= _TEMP_Progress.levelsDirectory.levels;
		for( var i=0 ; i<levels.Length ; ++i )
		{
			if( !scores.ContainsKey(i) ) { continue; }
			// A stored score of exactly zero counts as unplayed and is skipped.
			if( scores[i] == 0f) { continue; }
			
			_stars			+= levels[i].GetStars(scores[i]);
			highestLevel	= i;
		}
		// Points one past the last scored campaign level, capped at the final level. With 10
		// levels, scores up to level 3 give 4, a score on level 9 gives 9, and scores only on
		// single levels give -1 + 1 = 0. Gaps in the scored levels are not checked.
		_highestLevel	= Mathf.Min(highestLevel + 1, levels.Length - 1);
		
		var singleLevels	= _TEMP_Progress.levelsDirectory.singleLevels;
		for( var i=0 ; i<singleLevels.Length ; ++i )
		{
			var index	= SZ3PlayerScores.singleLevelPrefix + singleLevels[i].levelId;
			if( !scores.ContainsKey(index) ) { continue; }
			if( scores[index] == 0f) { continue; }
			
			_stars	+= singleLevels[i].GetStars(scores[index]);
		}
	}
}

/// <summary>
/// The player's own entry: the name is the localized "ME" text, and score, highest level and stars
/// are read from _TEMP_Progress, so the cached fields are not used.
/// </summary>
public class SZ3LocalUserInfo : SZ3FacebookUserInfo
{
	public SZ3LocalUserInfo()
	{
	}
	
	public SZ3LocalUserInfo(SZ3FacebookUser user)
		: base(user)
	{
	}
	
	public override string firstName
	{
		get { return Language.Get("ME"); }
	}
	
	public override string lastName
	{
		get { return string.Empty; }
	}
	
	public override Sprite image
	{
		get
		{
			// Falls back to the directory's default image when no user is wrapped.
			if( _facebookUser == null ) { return _TEMP_Progress.levelsDirectory.defaultUserImage; }
			return base.image;
		}
	}
	
	public override string fullName
	{
		get { return Language.Get("ME"); }
	}
	
	public override float this[LevelInfo l]
	{
		get { return l.score; }
	}
	
	public override int highestLevel
	{
		get { return _TEMP_Progress.progress.currentLevel; }
	}
	
	public override int stars
	{
		get { return _TEMP_Progress.levelsDirectory.stars; }
	}
	
	/// <summary>
	/// Drops only the wrapped user; id and initialized then fall back to null and false, and the
	/// cached totals are left as they were.
	/// </summary>
	public void Logout()
	{
		_facebookUser	= null;
	}
}
