/*
 * One localization entry: a key with English and Russian texts, all read from XML attributes.
 */
using System.Xml.Serialization;

[XmlType("Item")]
public class XML_LocalizationItem
{
    [XmlAttribute("Key")]
    public string Key { get; set; }

    [XmlAttribute("EN")]
    public string EN { get; set; }

    [XmlAttribute("RU")]
    public string RU { get; set; }
}
