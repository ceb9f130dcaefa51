/*
 * Ladder that is randomly kept or destroyed. A kept ladder gets a box collider and a column of
 * stacked pieces capped by a top piece.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
    public int height;
    public int odds;
    public Transform ladderPiece;
    public Transform ladderTopPiece;

    protected Transform _transform;

    public Vector3 target
    {
        get
        {
            return _transform.position + new Vector3(0f, height, 0f);
        }
    }

    public void Create()
    {
        // Integer Random.Range excludes the upper bound, so the ladder survives with chance
        // 1/odds: odds 4 keeps a quarter and odds 1 keeps all.
        if(Random.Range(0, odds) != 0)
        {
            Destroy(gameObject);
            return;
        }

        // CreateCollider caches _transform, which the piece loop and target both need, so it must
        // run first.
        CreateCollider();

        int heightHalved = height / 2;
        // Builds height / 2 + 1 pieces at 2-unit steps: height 5 gives pieces at y 0 and 2 and the
        // top piece at 4.
        for (int i = 0; i <= heightHalved; i++)
		{
		    Transform trans;
		    if (i >= heightHalved)
		    {
		        trans = Instantiate(ladderTopPiece);
		    }
		    else
		    {
		        trans = Instantiate(ladderPiece);
		    }
            trans.parent = _transform;
            trans.localPosition = new Vector3(0f, i * 2, -4.5f);
		}
    }

    public void CreateCollider()
    {
        _transform = transform;
        BoxCollider c = gameObject.AddComponent<BoxCollider>();
        c.center = new Vector3(0f, 0.5f, 0.5f);
        c.size = new Vector3(1f, 1f, 5f);
    }
}
