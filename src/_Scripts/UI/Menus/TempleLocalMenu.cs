/*
 * Adds a shop button to the base local menu buttons, which hides the menu and opens the great
 * temple panel.
 */
using UnityEngine.UI;

public class TempleLocalMenu : LocalMenuScript
{
    protected Button ShopButton;

    public override void InitLocalButtons()
    {
        base.InitLocalButtons();
        UIManagerScript.Instance.BuildingMenu.InitButton(1, OnShopClick);
    }
    
    protected virtual void OnShopClick()
    {
        OnMenuHide();
        UIManagerScript.Instance.ShowGreatTemplePanel();
    }
}
