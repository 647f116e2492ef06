/// <summary>
/// Adds a shop button (sprite 1) after the base info and upgrade buttons; clicking it hides the
/// menu and opens item production for this building.
/// </summary>
public class ItemProducerMenuScript : LocalMenuScript
{
    protected UnityEngine.UI.Button ShopButton;

    public override void InitLocalButtons()
    {
        base.InitLocalButtons();
        UIManagerScript.Instance.BuildingMenu.InitButton(1, OnShopClick);
    }
    
    protected virtual void OnShopClick()
    {
        OnMenuHide();
        UIManagerScript.Instance.ShowItemProductionMenu(Building as ItemsProducerScript);
    }
}
