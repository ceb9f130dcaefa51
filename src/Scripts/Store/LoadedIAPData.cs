// A product as a store backend returned it.
public class LoadedIAPData
{
	public string id, productIdentifier, title, price, description, currencyCode, buyText;
}
