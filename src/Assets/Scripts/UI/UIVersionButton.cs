/*
 * Shows the game version and hides a ten-tap gesture that, when GRCognito is available, logs the
 * identity ID and opens an email composer with that ID as the message body.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIVersionButton : MonoBehaviour, IPointerClickHandler
{
    public Text versionText;

    protected int _counter;
    protected float _counterTimer;

    private void Start()
    {
        versionText.text = Language.Get("VERSION") + " " + _TEMP_Progress.levelsDirectory.version;
    }

    private void Update()
    {
        if(_counterTimer <= 0)
        {
            return;
        }
        _counterTimer -= Time.deltaTime;
        if(_counterTimer <= 0)
        {
            _counter = 0;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        _counter++;
        // Each tap restarts a one-second window; if Update lets it run out the count resets, so
        // nine quick taps followed by a pause start over.
        _counterTimer = 1.0f;

        if(_counter == 10)
        {
            _counter = 0;

            if(!GRCognito.available)
            {
                return;
            }
            Debug.Log(GRCognito.credentials.GetIdentityId());
            EtceteraAndroid.showEmailComposer("contact@studio.example", "Stupid Zombies 3 Cloud Backup ID", GRCognito.credentials.GetIdentityId(), false);
        }
    }
}
