/*
 * Holds one building's static description as XmlSerializer reads it: a type id string, a position,
 * and per-level arrays of names, descriptions, costs and requirement lists. Subclasses add further
 * per-level arrays for storage, production and items.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("BuildingDescription")]
public class XML_BuildingDescription
{
    public string TypeId { get; set; }

    public Vector3 Position { get; set; }

    [XmlArray("NamesArray"), XmlArrayItem("Name")]
    public string[] NamesArray { get; set; }

    [XmlArray("DescriptionsArray"), XmlArrayItem("Description")]
    public string[] DescriptionsArray { get; set; }

    [XmlArray("CostsArray"), XmlArrayItem("Cost")]
    public XML_Cost[] CostsArray { get; set; }

    //по уровням: требования для постройки уровня
    [XmlArray("Requirements2DArray"), XmlArrayItem("Level"), XmlArrayItem("Requirement", NestingLevel = 1)]
    public BuildingRequirement[][] Requirements2DArray { get; set; }
}
