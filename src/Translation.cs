/*
 * Serializable record tying one text value to a language and platform; XmlAttribute writes each
 * field as an XML attribute, and XmlSerializer needs the parameterless constructor.
 */
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Translation {
    [XmlAttribute]
    public SystemLanguage Language;
    [XmlAttribute]
    public Localization.Platform Platform;
    [XmlAttribute]
    public string Value;

    public Translation() { }
    public Translation(SystemLanguage language, Localization.Platform platform, string value) {
        Language = language;
        Value = value;
        Platform = platform;
    }
}
