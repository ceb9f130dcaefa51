/*
 * Supplies static rendering and performance settings. highQuality returns false, so every setting
 * derived from it resolves to its low value: shader LOD 210, no cast shadows and a ragdoll limit
 * of 3. framerate returns the high value of 60 regardless.
 */
using UnityEngine;

public class SZ3QualitySettings
{
    public const int framerateHigh = 60;
    public const int framerateLow = 30;
    public const int shaderLODHigh = 260;
    public const int shaderLODLow = 210;
    public const int zombieRagdollLimitLow = 3;
    public const int zombieRagdollLimitHigh = 10;

    public static bool highQuality
    {
        get
        {
            return false;
        }
    }

    public static int framerate
    {
        get
        {
            return framerateHigh;
        }
    }

    public static int shaderLOD
    {
        get
        {
            return highQuality ? shaderLODHigh : shaderLODLow;
        }
    }

    public static bool renderBakedShadows
    {
        get
        {
            return false;
        }
    }

    public static bool renderCastShadows
    {
        get
        {
            // Follows the chosen shader LOD rather than highQuality directly, so shadows turn on
            // only when the LOD is 260.
            return shaderLOD == shaderLODHigh;
        }
    }

    public static int zombieRagdollLimit
    {
        get
        {
            return highQuality ? zombieRagdollLimitHigh : zombieRagdollLimitLow;
        }
    }
}
