/*
 * Keeps one shared pooled particle prefab loaded from Resources. LoadParticle must run before
 * CreateEffect, which spawns an instance at a position with no rotation. FreeParticle destroys the
 * recycler and clears the reference.
 */
using UnityEngine;

public class HamburgerDestroyEffect : RecycleableParticle 
{
    protected static HamburgerDestroyEffect _hamburgerDestroy;

    public static void LoadParticle()
    {
        _hamburgerDestroy = (Resources.Load("Particles/Hamburger_Destroy") as GameObject).GetComponent<HamburgerDestroyEffect>();
        _hamburgerDestroy.CreateRecycler();
    }

    public static void FreeParticle()
    {
        _hamburgerDestroy.DestroyRecycler();
        _hamburgerDestroy = null;
    }
	
    public static void CreateEffect(Vector3 position)
    {
        _hamburgerDestroy.GetNext(position, Quaternion.identity);
    }
}
