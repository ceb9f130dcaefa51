/// <summary>
/// Where an item's loading stands: not started, in progress, or done.
/// </summary>
public enum ItemLoadStatus { Unloaded, Loading, Loaded }
