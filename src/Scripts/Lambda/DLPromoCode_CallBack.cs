/// <summary>
/// A callback that receives one string code and returns nothing.
/// </summary>
public delegate void DLPromoCode_CallBack(string code);
