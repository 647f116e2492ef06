/*
 * Turns item orders into units. When an order is placed, it also spends one stock item for each
 * required armor or scroll name.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Class for a building producing units.
/// </summary>
public class UnitsProducerScript : ItemsProducerScript
{
    protected override void ReleaseItem(string itemName)
    {
        UnitTypes? unit = UnitsTypeConverter.GetType(itemName);

        // An item name that maps to no unit type is ignored.
        if (!unit.HasValue)
        {
            return;
        }

        UnitsManagerScript.Instance.OnUnitBuild(unit.Value);
    }

    public override void AddOrder(Order order, BuildCost cost)
    {
        // The base class records the order first; the unit's required items are then taken from
        // stock.
        base.AddOrder(order, cost);
        UnitTypes? unit = UnitsTypeConverter.GetType(order.ItemName);

        if (!unit.HasValue)
        {
            return;
        }

        XML_UnitDescription unitDescription = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(unit.Value);

        if(unitDescription.RequiredItems != null && unitDescription.RequiredItems.Any())
        {
            foreach(string itemName in unitDescription.RequiredItems)
            {
                // Each required name is tried as an armor item first and then as a scroll. A name
                // matching neither is skipped. Each listed name removes one item, so a name listed
                // twice costs two.
                ForgeItems? armorItem = ArmorTypeConverter.GetType(itemName);

                if(armorItem.HasValue)
                {
                    GlobalDataScript.Instance.SetArmorCount(armorItem.Value, GlobalDataScript.Instance.GetArmorCount(armorItem.Value) - 1);
                }
                else
                {
                    ScrollType? scrollItem = ScrollTypeConverter.GetType(itemName);

                    if (scrollItem.HasValue)
                    {
                        GlobalDataScript.Instance.SetScrollCount(scrollItem.Value, GlobalDataScript.Instance.GetScrollCount(scrollItem.Value) - 1);
                    }
                }
            }
        }
    }
}
