/*
 * Writes and reads Unity vector, color and quaternion values as consecutive 4-byte floats through
 * BinaryWriter and BinaryReader. No type tag or length is stored, so each Deserialize call must be
 * made in the same order as its Serialize counterpart in the same stream.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// General serializers for our purposes
/// </summary>
public class SerializationUtils
{
    public static void SerializeVector3(BinaryWriter writer, Vector3 v)
    {
        writer.Write(v.x);
        writer.Write(v.y);
        writer.Write(v.z);
    }

    public static Vector3 DeserializeVector3(BinaryReader reader)
    {
        // C# evaluates arguments left to right, so the three ReadSingle calls fill x, y and z in
        // the order SerializeVector3 wrote them.
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    public static void SerializeColor(BinaryWriter writer, Color c)
    {
        // Writes 16 bytes per color, in r, g, b, a order.
        writer.Write(c.r);
        writer.Write(c.g);
        writer.Write(c.b);
        writer.Write(c.a);
    }

    public static Color DeserializeColor(BinaryReader reader)
    {
        return new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    public static void SerializeQuaternion(BinaryWriter writer, Quaternion q)
    {
        // Components are written x, y, z, w, which is the Quaternion constructor's argument order
        // used when reading back.
        writer.Write(q.x);
        writer.Write(q.y);
        writer.Write(q.z);
        writer.Write(q.w);
    }

    public static Quaternion DeserializeQuaternion(BinaryReader reader)
    {
        return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }
}
