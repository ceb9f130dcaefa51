// Something that handles the device's back key while it is the newest registered listener.
public interface IBackButtonListener
{
	void OnBackButtonClicked();
}
