/*
 * The main building: storage data plus per-level population capacity and armor bonus arrays.
 */
using System.Xml.Serialization;

[XmlType("MainBuildingDescription")]
public class XML_MainBuildingDescription : XML_ResourcesStorageDescription
{
    [XmlArray("PopulationCapacityArray"), XmlArrayItem("PopulationCapacity")]
    public int[] PopulationCapacityArray { get; set; }

    [XmlArray("ArmorBonusArray"), XmlArrayItem("ArmorBonus")]
    public float[] ArmorBonusArray { get; set; }
}
