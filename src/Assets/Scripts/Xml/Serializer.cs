/*
 * Saves and loads the player's buildings and units as XML files at a given path. The buildings
 * serializer is built once and given the derived data types, so list entries of those subclasses
 * can be written and read. Both serializers live in static fields and are reused, and each call
 * opens and disposes of its own stream.
 */
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Сохраняет и загружает данные игрока (здания и юниты) в persistentDataPath.
/// </summary>
public static class XML_Serializer
{
    //список зданий хранит наследников XML_BuildingData
    private static readonly XmlSerializer BuildingsSerializer = new XmlSerializer(typeof(XML_BuildingsDataRoot),
        new[] { typeof(XML_ResourcesStorageData), typeof(XML_ResourcesProducerData), typeof(XML_ItemsProducerData), typeof(XML_GreatTempleData) });
    private static readonly XmlSerializer UnitsSerializer = new XmlSerializer(typeof(XML_UnitsDataRoot));

    /// <summary>
    /// A missing file makes StreamReader throw FileNotFoundException before any parsing starts.
    /// </summary>
    public static XML_BuildingsDataRoot DeXml(string path)
    {
        using (var reader = new StreamReader(path))
        {
            return (XML_BuildingsDataRoot)BuildingsSerializer.Deserialize(reader);
        }
    }

    public static XML_UnitsDataRoot DeXmlUnits(string path)
    {
        using (var reader = new StreamReader(path))
        {
            return (XML_UnitsDataRoot)UnitsSerializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// StreamWriter(path) creates the file or truncates an existing one, then writes UTF-8.
    /// </summary>
    public static void SaveXml(XML_BuildingsDataRoot data, string path)
    {
        using (var writer = new StreamWriter(path))
        {
            BuildingsSerializer.Serialize(writer, data);
        }
    }

    public static void SaveXml(XML_UnitsDataRoot data, string path)
    {
        using (var writer = new StreamWriter(path))
        {
            UnitsSerializer.Serialize(writer, data);
        }
    }
}
