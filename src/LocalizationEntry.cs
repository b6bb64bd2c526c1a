using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One key of a LocalizationModel with its texts per language and platform.
/// </summary>
public class LocalizationEntry
{
	[XmlAttribute]
	public string Key;
	[XmlElement("Translation")]
	public List<Translation> Translations = new List<Translation>();
}
