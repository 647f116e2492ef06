/*
 * Root of the static buildings XML. Each element's name in the Buildings list picks its class, so
 * a <ResourcesProducer> element becomes an XML_ResourcesProducerDescription.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot("BuildingsDescriptions")]
public class XML_BuildingsRoot
{
    //массив описаний зданий
    [XmlArray("Buildings")]
    [XmlArrayItem("Building", typeof(XML_BuildingDescription))]
    [XmlArrayItem("ResourcesStorage", typeof(XML_ResourcesStorageDescription))]
    [XmlArrayItem("ResourcesProducer", typeof(XML_ResourcesProducerDescription))]
    [XmlArrayItem("MainBuilding", typeof(XML_MainBuildingDescription))]
    [XmlArrayItem("ItemsProducer", typeof(XML_ItemsProducerDescription))]
    public List<XML_BuildingDescription> Buildings = new List<XML_BuildingDescription>();

    /// <summary>
    /// Compares TypeId with type.ToString(), so the XML must spell the enum member exactly, case
    /// included; the first match wins, and no match gives null.
    /// </summary>
    public XML_BuildingDescription GetDescription(BuildingTypes type)
    {
        return Buildings.FirstOrDefault(b => b.TypeId == type.ToString());
    }
}
