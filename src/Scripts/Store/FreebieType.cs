/// <summary>
/// Kinds of free reward: opening the Facebook or Twitter link, or watching a video ad.
/// </summary>
public enum FreebieType { Facebook, Twitter, Video }
