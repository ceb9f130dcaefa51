/*
 * MonoBehaviour offering Initialize and OnDestroy hooks, both with empty bodies.
 */
using UnityEngine;

public class RenderLighting : MonoBehaviour
{
    public void Initialize(Camera main)
    {

    }

    void OnDestroy()
    {

    }
}
