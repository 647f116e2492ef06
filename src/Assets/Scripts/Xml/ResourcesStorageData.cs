/*
 * Extends the building record with stored gold and wood, kept as one Resources value and mapped
 * field by field onto a ResourcesStorageScript.
 */
using System.Xml.Serialization;

[XmlType("ResourcesStorageData")]
public class XML_ResourcesStorageData : XML_BuildingData
{
    [XmlElement("Resources")]
    public Resources ResourcesCount { get; set; }

    public XML_ResourcesStorageData()
    {
        
    }

    public XML_ResourcesStorageData(string name, int level, float buildingTime, Resources resources) : base(name, level, buildingTime)
    {
        ResourcesCount = resources;
    }

    public override void Update()
    {
        base.Update();
        if (!Inst)
        {
            return;
        }
        var inst = Inst as ResourcesStorageScript;
        // A new Resources is built from the object's current gold and wood on each update.
        ResourcesCount = new Resources(inst.Gold, inst.Wood);
    }

    public override void Estate()
    {
        // Inst must be a ResourcesStorageScript and ResourcesCount must be set.
        var inst = Inst as ResourcesStorageScript;
        inst.Gold = ResourcesCount.Gold;
        inst.Wood = ResourcesCount.Wood;
        //обязательно в конце!
        base.Estate();
    }
}
