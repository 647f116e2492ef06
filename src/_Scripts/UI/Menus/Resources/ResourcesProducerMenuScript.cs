using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResourcesProducerMenuScript : LocalMenuScript 
{
    protected Button CollectButton;
    
    public override void InitLocalButtons()
    {
        UIManagerScript.Instance.ResourcesMenu.InitButton(0, OnInfoClick);
        // upgrade button if possible
        if (Building.Level < Building.XmlDescription.NamesArray.Length - 1)    // can be upgraded only building with xml level lower than max
            UIManagerScript.Instance.ResourcesMenu.InitButton(4, OnUpgradeClick);
    }
    
    protected virtual void OnCollectClick()
    {
        OnMenuHide();
        (Building as ResourcesProducerScript).CollectResources();
    }
}
