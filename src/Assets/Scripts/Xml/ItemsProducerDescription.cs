/*
 * A building that makes items: for each level, the item id strings that level adds.
 */
using System.Xml.Serialization;

[XmlType("ItemsProducerDescription")]
public class XML_ItemsProducerDescription : XML_BuildingDescription
{
    //по уровням: предметы, добавляемые уровнем
    [XmlArray("ItemsArrays"), XmlArrayItem("Level"), XmlArrayItem("Item", NestingLevel = 1)]
    public string[][] ItemsArrays { get; set; }
}
