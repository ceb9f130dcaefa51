using UnityEngine;

[System.Serializable]
/// <summary>
/// Container for a goal image loaded by name.
/// </summary>
public class GoalImage
{
	public const string imagesDirectory = "GoalImages/"; //the path of the goal images
	public const string dyingLightSuffix = "_DL"; //the residing file name suffix

	[SerializeField]
	[HideInInspector]
	/// <summary>
	/// The name of the file to search for.
	/// </summary>
	protected string _imageName;

	/// <summary>
	/// Creates a new GoalImage.
	/// </summary>
	/// <param name="name">The file name to search for.</param>
	public GoalImage(string name)
	{
		// Asset name under Resources/GoalImages/; it is loaded again on every read of sprite.
		_imageName = name;
	}

	/// <summary>
	/// Loads the image from the goal images directory.
	/// </summary>
	public Sprite sprite
	{
		get
		{
			// Resources.Load returns null when nothing matches, so callers must handle a null
			// sprite.
			Sprite i = Resources.Load<Sprite>(imagesDirectory + _imageName);
			if(i != null)
			{
				return i;
			}
			return Resources.Load<Sprite>(imagesDirectory + _imageName);
		}
	}
}
