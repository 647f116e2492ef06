/*
 * Static readers, one per description root type. Each one builds an XmlSerializer for that root
 * and casts the result. The caller opens the reader and disposes of it.
 */
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Читает статичные описания игры (TextAsset) из xml.
/// </summary>
public static class XML_Generator
{
    /// <summary>
    /// The XmlSerializer(Type) constructor caches its generated code, so repeated calls stay cheap;
    /// a root element other than BuildingsDescriptions makes Deserialize throw
    /// InvalidOperationException.
    /// </summary>
    public static XML_BuildingsRoot DeXml(StreamReader reader)
    {
        return (XML_BuildingsRoot)new XmlSerializer(typeof(XML_BuildingsRoot)).Deserialize(reader);
    }

    public static XML_UnitsRoot DeXmlUnits(StreamReader reader)
    {
        return (XML_UnitsRoot)new XmlSerializer(typeof(XML_UnitsRoot)).Deserialize(reader);
    }

    public static XML_EquipmentRoot DeXmlEquipments(StreamReader reader)
    {
        return (XML_EquipmentRoot)new XmlSerializer(typeof(XML_EquipmentRoot)).Deserialize(reader);
    }

    public static XML_LocationsRoot DeXmlLocations(StreamReader reader)
    {
        return (XML_LocationsRoot)new XmlSerializer(typeof(XML_LocationsRoot)).Deserialize(reader);
    }

    public static XML_LocalizationRoot DeXmlLocalizations(StreamReader reader)
    {
        return (XML_LocalizationRoot)new XmlSerializer(typeof(XML_LocalizationRoot)).Deserialize(reader);
    }
}
