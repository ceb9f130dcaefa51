/// <summary>
/// A validation result, handed to a Validation_CallBack as its only argument.
/// </summary>
public enum GR_IAP_Validation { SUCCESS, FAILED, UNKNOWN }

public delegate void Validation_CallBack(GR_IAP_Validation result);
