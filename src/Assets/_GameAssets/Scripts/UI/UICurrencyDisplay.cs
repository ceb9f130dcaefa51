/*
 * Shows a currency amount as a whole number. Each frame a Counter eases the displayed count toward
 * the current amount, and the text is rewritten only when Counter.Update reports a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyDisplay : MonoBehaviour
{
	public Text currencyCount;

	protected Currency _currency;
	protected Counter _counter;

	public void Initialize(Currency c)
	{
		_currency = c;
		_counter = new Counter(0.5f, 1);
		_counter.count = _currency.amount;
		currencyCount.text = ((int)_counter.count).ToString();
	}

	private void Update()
	{
		if (_currency == null)
			return;

		_counter.target = _currency.amount;

		if(!_counter.Update())
			return;

		currencyCount.text = ((int)_counter.count).ToString();
	}
}
