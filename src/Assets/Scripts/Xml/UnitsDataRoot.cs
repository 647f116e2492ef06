/*
 * Root of the unit save data: a list of unit records that can be found and refreshed by the
 * UnitScript each one is linked to.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("UnitsData")]
public class XML_UnitsDataRoot
{
    //массив данных о юнитах
    [XmlArray("Units"), XmlArrayItem("UnitData")]
    public List<XML_UnitData> Units = new List<XML_UnitData>();

    public void AddItem(XML_UnitData item)
    {
        Units.Add(item);
    }

    public void UpdateAll()
    {
        foreach (var u in Units)
        {
            u.Update();
        }
    }

    public void UpdateItem(UnitScript unit)
    {
        foreach (var u in Units)
        {
            // Matches by reference; every matching record is refreshed, not only the first.
            if (u.Inst == unit)
            {
                u.Update();
            }
        }
    }
    /// <summary>
    /// Возвращает данные указанного юнита.
    /// </summary>
    public XML_UnitData GetUnitData(UnitScript unit)
    {
        // The units manager's ReplaceUnit uses this to move an existing record onto a newly
        // created unit.
        foreach (var u in Units)
        {
            if (u.Inst == unit)
            {
                return u;
            }
        }
        // Null when no record is linked to that unit.
        return null;
    }
}
