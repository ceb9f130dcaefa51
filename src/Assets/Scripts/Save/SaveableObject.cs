/*
 * Writes and restores a scene object's parent link, local transform and named attachments with a
 * BinaryWriter and BinaryReader. A parent is stored as an index into the saved object set, with 0
 * meaning none. Each attachment's bytes are prefixed with a length so that unknown attachments can
 * be skipped on load. Loading happens in two phases: DeserializeData reads the data but only holds
 * a parented object's pose, and OnDeserialized applies it once the whole object array exists.
 */
using UnityEngine;
using System.IO;

public class SaveableObject : MonoBehaviour
{
    [HideInInspector]
    public int objectIndex;
    /// <summary>
    /// These hold loaded parent data until OnDeserialized can resolve the parent object.
    /// </summary>
    protected int _parentIndex;
    protected Vector3 _localPosition;
    protected Quaternion _localRotation;

    public virtual byte versionNumber
    {
        get
        {
            return 1;
        }
    }

    public virtual void SerializeData(BinaryWriter writer)
    {
        SaveableObject parentObject = null;
        if (transform.parent != null)
        {
            parentObject = transform.parent.GetComponent<SaveableObject>();
        }

        // The parent is written as an index and the transform as local values; a parent without a
        // SaveableObject is written as no parent.
        SerializeObjectIndex(parentObject, writer);
        SerializationUtils.SerializeVector3(writer, transform.localPosition);
        SerializationUtils.SerializeQuaternion(writer, transform.localRotation);

        SaveableAttachment[] attachments = GetComponents<SaveableAttachment>();
        writer.Write(attachments.Length);
        for (int i = 0; i < attachments.Length; i++)
        {
            writer.Write(attachments[i].attachmentName);
            writer.Write(attachments[i].versionNumber);

            // Reserves an int for the attachment's length, writes the data, seeks back to fill in
            // the length, and returns to the end. The length includes the reserved int, so 8 data
            // bytes store 12.
            long pos = writer.BaseStream.Position;
            writer.Write((int)0);
            attachments[i].SerializeData(writer);
            long end = writer.BaseStream.Position;
            writer.BaseStream.Position = pos;
            writer.Write((int)(end - pos));
            writer.Seek(0, SeekOrigin.End);
        }
    }

    public virtual void DeserializeData(BinaryReader reader, byte version)
    {
        _parentIndex = DeserializeObjectIndex(reader);
        // With a parent, the pose is held until OnDeserialized sets that parent, since local
        // values only make sense under it; without a parent it is applied at once.
        if (_parentIndex >= 0)
        {
            _localPosition = SerializationUtils.DeserializeVector3(reader);
            _localRotation = SerializationUtils.DeserializeQuaternion(reader);
        }
        else
        {
            Transform t = transform;
            t.localPosition = SerializationUtils.DeserializeVector3(reader);
            t.localRotation = SerializationUtils.DeserializeQuaternion(reader);
        }

        // Data at version 0 has no attachment block.
        if (version >= 1)
        {
            SaveableAttachment[] attachments = GetComponents<SaveableAttachment>();

            int numAttachments = reader.ReadInt32();
            for (int i = 0; i < numAttachments; i++)
            {
                string n = reader.ReadString();
                byte v = reader.ReadByte();
                int l = reader.ReadInt32();
                SaveableAttachment sa = null;
                // The first attachment on this object whose name matches is used.
                for (int j = 0; j < attachments.Length; j++)
                {
                    if (attachments[j].attachmentName == n)
                    {
                        sa = attachments[j];
                        break;
                    }
                }

                // A matched attachment must consume exactly its own bytes, because the stored
                // length is used only to skip unmatched ones. Skipping subtracts the length int
                // already read, so a stored 12 skips 8.
                if (sa != null)
                {
                    sa.DeserializeData(reader, v);
                }
                else
                {
                    reader.BaseStream.Seek(l - sizeof(int), SeekOrigin.Current);
                }
            }
        }
    }

    public virtual void OnDeserialized(SaveableObject[] objects)
    {
        // objects must be indexed by objectIndex, so every object has to be loaded before this
        // runs.
        if (_parentIndex >= 0)
        {
            SaveableObject po = objects[_parentIndex];
            Transform t = transform;
            t.parent = po.transform;
            t.localPosition = _localPosition;
            t.localRotation = _localRotation;
        }
    }

    public static void SerializeObjectIndex(SaveableObject saveable, BinaryWriter writer)
    {
        if (saveable == null)
        {
            writer.Write((ushort)0);
        }
        else
        {
            // Stored as index plus one so that 0 can mean no parent; index 4 is written as 5 and
            // read back as 4, while 0 reads back as -1.
            writer.Write((ushort)(saveable.objectIndex + 1));
        }
    }

    public static int DeserializeObjectIndex(BinaryReader reader)
    {
        ushort i = reader.ReadUInt16();
        return i - 1;
    }

    public virtual void OnPlay()
    {

    }
}
