/*
 * Reads a T from an XML string with XmlSerializer; malformed XML throws InvalidOperationException.
 */
using System.IO;
using System.Xml.Serialization;

public static class SerializeHelper
{
    public static T DeserializeString<T>(string xml)
    {
        using (StringReader reader = new StringReader(xml))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
