/*
 * Root of the building save data: a list of building records, with helpers to add one and to
 * refresh one or all from their live objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("BuildingsData")]
public class XML_BuildingsDataRoot
{
    //массив данных о зданиях
    [XmlArray("Buildings"), XmlArrayItem("BuildingData")]
    public List<XML_BuildingData> Buildings = new List<XML_BuildingData>();

    public void AddItem(XML_BuildingData item)
    {
        Buildings.Add(item);
    }

    public void UpdateAll()
    {
        foreach (var b in Buildings)
        {
            b.Update();
        }
    }

    public void UpdateItem(BuildingScript building)
    {
        foreach (var b in Buildings)
        {
            // Matches by object reference and does not stop at the first hit.
            if (b.Inst == building)
            {
                b.Update();
            }
        }
    }
}
