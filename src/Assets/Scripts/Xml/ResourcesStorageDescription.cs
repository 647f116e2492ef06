/*
 * A building with a storage capacity for each level.
 */
using System.Xml.Serialization;

[XmlType("ResourcesStorageDescription")]
public class XML_ResourcesStorageDescription : XML_BuildingDescription
{
    [XmlArray("CapacityArray"), XmlArrayItem("Capacity")]
    public float[] CapacityArray { get; set; }
}
