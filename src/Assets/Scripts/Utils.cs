using UnityEngine;

/// <summary>
/// Game-centric math and logic utilities.
/// </summary>
public class GRUtils
{
    /// <summary>
    /// Returns an integer of the number of set bits in a 32 bit unsigned integer.
    /// </summary>
    public static uint NumberOfSetBits(uint i)
    {
        // Each 2-bit pair now holds its own bit count, from 0 to 2.
        i = (i - ((i >> 1) & 0x55555555));
        // Each 4-bit group now holds its count, from 0 to 4.
        i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
        // The byte counts are summed into the top byte by the multiply, and the shift leaves 0 to
        // 32. For example, 0xFF gives 8.
        return (((i + (i >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
    }

    /// <summary>
    /// Given a matrix, return a wuaternion
    /// </summary>
    public static Quaternion QuaternionFromMatrix(Matrix4x4 m)
    {
        Quaternion q = new Quaternion();
        // The magnitudes come from sums of the diagonal. Max(0) keeps rounding from passing a
        // small negative to Sqrt. Only the rotation part is read, so any scale in m skews the
        // result.
        q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] + m[1, 1] + m[2, 2])) / 2;
        q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] - m[1, 1] - m[2, 2])) / 2;
        q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] + m[1, 1] - m[2, 2])) / 2;
        q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] - m[1, 1] + m[2, 2])) / 2;
        // The signs of x, y and z come from the off-diagonal differences, while w stays
        // non-negative.
        q.x *= Mathf.Sign(q.x * (m[2, 1] - m[1, 2]));
        q.y *= Mathf.Sign(q.y * (m[0, 2] - m[2, 0]));
        q.z *= Mathf.Sign(q.z * (m[1, 0] - m[0, 1]));
        return q;
    }

    /// <summary>
    /// A simple and quickly-evaluated method for lerping a quaternion.
    /// Note that unity has it's own method for this, but it uses spherical interpolation,
    /// which means it can be fairly heavy-handed if you're calling this multiple times per frame.
    /// </summary>
    public static Quaternion QuaternionLerp(Quaternion start, Quaternion end, float t)
    {
        // The result is not renormalized, so it falls short of unit length between the endpoints.
        // For example, halfway between identity and a 90° turn its length is about 0.92.
        Quaternion result;
        result.x = (end.x - start.x) * t + start.x;
        result.y = (end.y - start.y) * t + start.y;
        result.z = (end.z - start.z) * t + start.z;
        result.w = (end.w - start.w) * t + start.w;
        return result;
    }

    /// <summary>
    /// Lerps the two matrices.
    /// Does not take into account whether the matrix has been decomposed in a meaninful way.
    /// Converting back into eulers may yield strange results.
    /// </summary>
    public static Matrix4x4 MatrixLerp(Matrix4x4 start, Matrix4x4 end, float t)
    {
        var result = new Matrix4x4();
        result.m00 = (end.m00 - start.m00) * t + start.m00;
        result.m01 = (end.m01 - start.m01) * t + start.m01;
        result.m02 = (end.m02 - start.m02) * t + start.m02;
        result.m03 = (end.m03 - start.m03) * t + start.m03;
        result.m10 = (end.m10 - start.m10) * t + start.m10;
        result.m11 = (end.m11 - start.m11) * t + start.m11;
        result.m12 = (end.m12 - start.m12) * t + start.m12;
        result.m13 = (end.m13 - start.m13) * t + start.m13;
        result.m20 = (end.m20 - start.m20) * t + start.m20;
        result.m21 = (end.m21 - start.m21) * t + start.m21;
        result.m22 = (end.m22 - start.m22) * t + start.m22;
        result.m23 = (end.m23 - start.m23) * t + start.m23;
        result.m30 = (end.m30 - start.m30) * t + start.m30;
        result.m31 = (end.m31 - start.m31) * t + start.m31;
        result.m32 = (end.m32 - start.m32) * t + start.m32;
        result.m33 = (end.m33 - start.m33) * t + start.m33;
        return result;
    }

    /// <summary>
    /// Faster matrix-vector multiply
    /// </summary>
    public static Vector4 MatrixMultiply(Matrix4x4 m, Vector4 v)
    {
        Vector4 r;
        r.x = m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w;
        r.y = m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w;
        r.z = m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w;
        r.w = m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w;
        return r;
    }

    /// <summary>
    /// Transform a point from world-space into view-space.
    /// </summary>
    public static Vector3 WorldToViewportPoint(Matrix4x4 m, Vector3 p)
    {
        // A w of 1 makes the translation apply. The divide by w is the projective step, and a
        // result whose w is 0 gives infinities.
        var v = MatrixMultiply(m, new Vector4(p.x, p.y, p.z, 1));
        Debug.Log(v);
        return new Vector3(v.x / v.w, v.y / v.w, v.z / v.w);
    }

    /// <summary>
    /// Given a point, returns the x, y, and z normals relative to a bounding box.
    /// If the point is outside of the bounds then the results will be outside the range of 0 to 1.
    /// </summary>
    public static Vector3 NormalizedBoundsCoordinates(Vector3 pos, Bounds b)
    {
        // An axis of zero size divides by zero. For example, pos.x 5 with min.x 0 and size.x 10
        // gives 0.5.
        return new Vector3((pos.x - b.min.x) / b.size.x, (pos.y - b.min.y) / b.size.y, (pos.z - b.min.z) / b.size.z);
    }

    /// <summary>
    /// Given a set of normalized bounds coordinates and a bound, converts the point from standard
    /// unit space into the space of the provided bounding box. 
    /// </summary>
    public static Vector3 TransformNormalizedBoundsCoordinates(Vector3 pos, Bounds b)
    {
        // This is the inverse of NormalizedBoundsCoordinates: 0.5 maps back to the middle of that
        // axis.
        return new Vector3((b.size.x * pos.x + b.min.x), (b.size.y * pos.y + b.min.y), (b.size.z * pos.z + b.min.z));
    }

    /// <summary>
    /// Transforms a point from unit space into rect space
    /// </summary>
    public static Vector2 TransformNormalizedRectCoordinates(Vector2 pos, Rect r)
    {
        return new Vector2((r.size.x * pos.x + r.min.x), (r.size.y * pos.y + r.min.y));
    }

    /// <summary>
    /// returns the greatest common denominator of two positive integers.
    /// </summary>
    public static int GreatestCommonDenominator(int num0, int num1)
    {
        // This is Euclid's method by repeated subtraction: 12 and 18 become 12 and 6, then 6 and
        // 6, giving 6. If exactly one input is 0, nothing changes, so the loop runs to maxCount,
        // logs, and returns num0.
        var n0 = num0;
        var n1 = num1;
        var maxCount = 2147483647 / 2;
        var count = 0;
        while (n0 != n1 && count < maxCount)
        {
            if (n0 > n1)
            {
                n0 -= n1;
            }
            else
            {
                n1 -= n0;
            }
            count += 1;
            if (count == maxCount)
            {
                Debug.Log("Couldn't resolve gcd");
            }
        }
        return n0;
    }

    /// <summary>
    /// Returns the integer square root of a long, found bit by bit from the highest bit down.
    /// </summary>
    public static long SqrtLong(long n)
    {
        // The square root of a 64-bit value fits in 32 bits, so the search starts at bit 31.
        ulong bit = 2147483648ul;
        ulong result = 2147483648ul;
        ulong value = (ulong)n;

        // Process bit by bit
        while (true)
        {
            // result never exceeds 2^32 - 1, so its square fits in a ulong. For example, for 10
            // the bits settle on 3.
            if (result * result > value)
                result ^= bit;

            bit >>= 1;
            if (bit == 0)
                return (long)result;

            result |= bit;
        }
    }

    /// <summary>
    /// Transforms a ray into an equivalent ray based on a matrix for inversion e.g model-space to world-space
    /// </summary>
    public static Ray TransformRay(Ray ray, Matrix4x4 matrix)
    {
        // MultiplyPoint applies the matrix's translation and MultiplyVector ignores it, so only
        // the origin is shifted.
        ray.origin = matrix.MultiplyPoint(ray.origin);
        ray.direction = matrix.MultiplyVector(ray.direction);
        return ray;
    }
}
