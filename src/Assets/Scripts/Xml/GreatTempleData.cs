/*
 * Extends the building record with the temple's crystal timer, kept in step with a
 * GreatTempleScript.
 */
using System.Xml.Serialization;

[XmlType("GreatTempleData")]
public class XML_GreatTempleData : XML_BuildingData
{
    [XmlElement]
    public float CrystalTimer { get; set; }

    public XML_GreatTempleData()
    {
        
    }

    public XML_GreatTempleData(string name, int level, float buildingTime, float timer) : base(name, level, buildingTime)
    {
        CrystalTimer = timer;
    }

    public override void Update()
    {
        base.Update();
        // base.Update returns on its own, so the missing-object check is repeated here.
        if (!Inst)
        {
            return;
        }
        CrystalTimer = (Inst as GreatTempleScript).CrystalTimer;
    }
    /// <summary>
    /// Inst must be a GreatTempleScript for the timer to be set.
    /// </summary>
    public override void Estate()
    {
        (Inst as GreatTempleScript).CrystalTimer = CrystalTimer;
        //обязательно в конце!
        base.Estate();
    }
}
