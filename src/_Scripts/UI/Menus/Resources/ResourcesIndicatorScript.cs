using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Collects resources of the parent producer on click.
/// </summary>
public class ResourcesIndicatorScript : MonoBehaviour, IPointerClickHandler
{
    private ResourcesProducerScript _producer;

    private void Awake()
    {
        _producer = GetComponentInParent< ResourcesProducerScript>();
    }

    /// <summary>
    /// On click by any mouse button.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        _producer.CollectResources();
    }

    public void EnableIndicator(bool enable)
    {
        if(!gameObject.activeSelf && enable)
            gameObject.SetActive(true);

        if(gameObject.activeSelf && !enable)
            gameObject.SetActive(false);
    }
}
