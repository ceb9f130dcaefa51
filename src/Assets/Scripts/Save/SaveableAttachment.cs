/*
 * Component whose data a SaveableObject on the same GameObject saves and restores, matched by
 * attachmentName. The base class writes and reads nothing at version 0; subclasses override both
 * methods and must read exactly the bytes they write.
 */
using UnityEngine;
using System.IO;

public class SaveableAttachment : MonoBehaviour
{
    public string attachmentName;

    public virtual byte versionNumber
    {
        get
        {
            return 0;
        }
    }

    public virtual void SerializeData(BinaryWriter writer)
    {
    }

    public virtual void DeserializeData(BinaryReader reader, byte version)
    {
    }
}
