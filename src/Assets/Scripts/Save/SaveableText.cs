/*
 * Saves a TextMesh's localization code, font size and color along with the base object data, and
 * shows the localized text when play starts.
 */
using UnityEngine;
using System.IO;

[RequireComponent(typeof(TextMesh))]
public class SaveableText : SaveableObject
{
    public string textCode;

    public override void SerializeData(BinaryWriter writer)
    {
        base.SerializeData(writer);

        TextMesh text = GetComponent<TextMesh>();

        // These fields follow all base data, attachments included, and are read back in the same
        // order.
        writer.Write(textCode);
        writer.Write((int)text.fontSize);
        SerializationUtils.SerializeColor(writer, text.color);
    }

    public override void DeserializeData(BinaryReader reader, byte version)
    {
        base.DeserializeData(reader, version);

        TextMesh text = GetComponent<TextMesh>();

        textCode = reader.ReadString();
        text.fontSize = reader.ReadInt32();
        text.color = SerializationUtils.DeserializeColor(reader);
    }

    public override void OnPlay()
    {
        base.OnPlay();
        // The displayed text is looked up from textCode only here; saved data keeps the code, not
        // the text.
        GetComponent<TextMesh>().text = Language.Get(textCode);
    }
}
