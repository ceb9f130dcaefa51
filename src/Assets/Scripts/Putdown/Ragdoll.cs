/*
 * Turns an animated character into a physics ragdoll on demand and removes it after a delay. Start
 * freezes every listed rigidbody so the animation drives the bones. Activate hands the bodies to
 * physics, applies an impulse, and starts the Recycle coroutine, which destroys the object after
 * recycleTime seconds.
 */
using UnityEngine;
using System.Collections;

public class Ragdoll : MonoBehaviour
{
    public Rigidbody[] rigidbodies;
    public Animation anim;

    public float recycleTime = 5f;

    void Start()
    {
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            rigidbodies[i].isKinematic = true;
            rigidbodies[i].detectCollisions = false;
        }
    }

    public void Activate(Vector3 point, Vector3 force)
    {
        // Detaching stops the ragdoll from following its old parent, and disabling the animation
        // stops it from overriding the physics pose.
        transform.parent = null;

        anim.enabled = false;

        float closestDist = float.MaxValue;
        int rbId = 0;
        Vector3 closestPos = point;
        // Each rigidbody needs a Collider. The loop finds the body whose bounds lie nearest the
        // hit point, using squared distance, and wakes every body with a tenth of the impulse; for
        // example, force 100 gives each body 10, and the nearest body then gets a further 100 at
        // the hit spot.
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            Vector3 pos = rigidbodies[i].GetComponent<Collider>().ClosestPointOnBounds(point);
            float d = Vector3.SqrMagnitude(point - pos);
            if (d < closestDist)
            {
                rbId = i;
                closestDist = d;
                closestPos = pos;
            }

            rigidbodies[i].isKinematic = false;
            rigidbodies[i].detectCollisions = true;
            rigidbodies[i].WakeUp();
            rigidbodies[i].AddForce(force * 0.1f, ForceMode.Impulse);
        }
        rigidbodies[rbId].AddForceAtPosition(force, closestPos, ForceMode.Impulse);

        StartCoroutine(Recycle());
    }

    protected IEnumerator Recycle()
    {
        yield return new WaitForSeconds(recycleTime);
        Destroy(gameObject);
    }
}
