using UnityEngine;

/// <summary>
/// A chute the player slides down from one height of the path to a lower one.
/// </summary>
public class Chute : MonoBehaviour
{
    public int height;
    public Transform chutePiece;
    public Transform chuteTopPiece;

    protected Transform _transform;

    public Vector3 target
    {
        get
        {
            // _transform is set only in Create, so reading target before Create throws. The target
            // lies height units straight below the chute's position.
            return _transform.position - new Vector3(0f, height, 0f);
        }
    }

    public void Create()
    {
        _transform = transform;
        BoxCollider c = gameObject.AddComponent<BoxCollider>();
        c.center = new Vector3(0f, -0.5f, 0.5f);
        c.size = new Vector3(1f, 1f, 5f);

        // One piece every 2 units of height, the first being the top piece: height 5 gives i 0 to
        // 2, with pieces at local y 0, -2 and -4.
        int heightHalved = height / 2;
        for (int i = 0; i <= heightHalved; i++)
        {
            Transform trans = Instantiate(i == 0 ? chuteTopPiece : chutePiece);
            trans.parent = _transform;
            trans.localPosition = new Vector3(0f, -i * 2, -4.5f);
        }
    }
}
