/*
 * Base class for shop buttons that order an item from an ItemsProducerScript. It holds the button
 * state (CanBuild, NoRes or NoReq), cost indicators indexed by ResourceType, and two toggled
 * overlay modes, info and requirements, that share one text object. Subclasses call Init, then
 * SetResources and UpdateState, and override the empty hooks SetReqText, SetInfoText and
 * PerformBuild. Clicks are routed by State. Update runs every frame and shows queue progress for
 * this item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuyItemButtonScript : MonoBehaviour
{
    public enum States
    {
        CanBuild, NoRes, NoReq
    }

    public Sprite[] BackgroundSprites;

    public Button BuyButton;
    public Button InfoButton;
    public Text ItemLabel;
    public Image ItemImage;
    public Transform CostPanel;
    public GameObject ResourceIndicatorPref;
    public GameObject Info;
    public GameObject Blocker;
    public Image ProgressImage;
    public Text OrdersCountText;

    /// <summary>
    /// Four slots indexed by (int)ResourceType. A slot stays null when its cost is zero, which is
    /// why SetState tests each text before using it.
    /// </summary>
    protected GameObject[] ResourcesList = new GameObject[4];
    protected Text[] ResourcesTexts = new Text[4];
    protected Text InfoText;

    protected string ItemType;

    protected bool IsInfo;
    protected bool IsReq;

    protected float TimeToBuild;

    protected ItemsProducerScript Producer;
    protected TutorialLighter Lighter;
    protected Image BackgroundImage;

    public States State;

    protected virtual void Awake()
    {
        BuyButton.onClick.AddListener(OnBuyClick);
        InfoButton.onClick.AddListener(OnInfoClick);

        Lighter = GetComponentInChildren<TutorialLighter>();
        BackgroundImage = GetComponent<Image>();
    }

    public virtual void Init(string item, ItemsProducerScript producer)
    {
        // Info must carry a Text component; both the info text and the requirement text are
        // written into it.
        InfoText = Info.GetComponent<Text>();
        Producer = producer;
    }

    protected virtual void SetResources(BuildCost cost)
    {
        // Stored so that SetOrdersQueue can turn an order's time into a fill fraction.
        TimeToBuild = cost.Time;

        if (cost.Gold != 0)
        {
            SetOne(UIManagerScript.ResourceType.Gold, cost.Gold);
        }

        if (cost.Wood != 0)
        {
            SetOne(UIManagerScript.ResourceType.Wood, cost.Wood);
        }

        if (cost.Population != 0)
        {
            SetOne(UIManagerScript.ResourceType.Population, cost.Population);
        }

        if (cost.Crystals != 0)
        {
            SetOne(UIManagerScript.ResourceType.Crystals, cost.Crystals);
        }
    }

    protected virtual void SetOne(UIManagerScript.ResourceType resource, int count)
    {
        var index = (int) resource;
        // Each call adds a new indicator under CostPanel and overwrites the slot for that
        // resource.
        var ind = Instantiate(ResourceIndicatorPref);
        ind.transform.SetParent(CostPanel, false);

        var text = ind.GetComponentInChildren<Text>();
        var img = ind.GetComponentInChildren<Image>();

        text.text = count.ToString();
        img.sprite = UIManagerScript.Instance.ResourcesSprites[index];

        ResourcesList[index] = ind;
        ResourcesTexts[index] = text;
    }

    public virtual void UpdateState()
    {
    }

    protected virtual void SetState(States state)
    {
        State = state;
        // Resets every present text to white, so subclasses only need to color the resources that
        // fall short.
        foreach (var text in ResourcesTexts)
            if (text) text.color = Color.white;
    }

    protected virtual void OnBuyClick()
    {
        // A click in NoRes does nothing, CanBuild updates the parent scroller and builds, and
        // NoReq toggles the requirements overlay.
        switch (State)
        {
            case States.NoRes:
                break;
            case States.CanBuild:
				GetComponentInParent<ScrollerScript>().UpdateItems();

                PerformBuild();
                break;
            case States.NoReq:
                ShowReq();
                break;
        }
    }

    protected virtual void OnInfoClick()
    {
        // Toggling info always clears requirement mode, so at most one overlay is active at a
        // time.
        if (!IsInfo)
        {
            IsInfo = true;
            SetInfoText();
        }
        else
        {
            IsInfo = false;
        }
        IsReq = false;

        ShowElements();
    }

    protected virtual void ShowElements()
    {
        if (ProgressImage)
            ProgressImage.gameObject.SetActive(!IsInfo && !IsReq);

        ItemImage.gameObject.SetActive(!IsInfo && !IsReq);
        ItemLabel.gameObject.SetActive(!IsInfo && !IsReq);
        Info.SetActive(IsInfo || IsReq);
        BackgroundImage.sprite = BackgroundSprites[IsInfo || IsReq ? 1 : 0];
        // In NoReq the cost panel's visibility is left unchanged here.
        if (State != States.NoReq) CostPanel.gameObject.SetActive(!IsInfo);
    }

    protected virtual void ShowReq()
    {
        if (!IsReq)
        {
            IsReq = true;
            SetReqText();
        }
        else
        {
            IsReq = false;
        }
        IsInfo = false;

        ShowElements();
    }

    protected virtual void SetReqText()
    {
    }

    protected virtual void SetInfoText()
    {
    }

    protected virtual void PerformBuild()
    {
    }

    protected virtual void Update()
    {
        SetOrdersQueue();
    }

    protected virtual void SetOrdersQueue()
    {
		// While an overlay is shown, progress is not updated; ShowElements has already hidden the
		// progress image in that case.
		if (IsReq || IsInfo || Producer == null)
			return;

		var orders = Producer.Orders;
		// With no orders, or none for this item, the progress image is hidden.
		if (orders.Length == 0)
		{
			ProgressImage.gameObject.SetActive(false);
			return;
		}

		if (orders.All(o => o.ItemName != ItemType))
		{
			ProgressImage.gameObject.SetActive(false);
			return;
		}

		var list = orders.ToList().FindAll(o => o.ItemName == ItemType);
		// minTime is the smallest Time among this item's orders. The fill works out to minTime /
		// TimeToBuild: with TimeToBuild 10 and minTime 4, 1 - (10 - 4) / 10 = 0.4.
		var minTime = list.Min(o => o.Time);

		ProgressImage.gameObject.SetActive(true);
		ProgressImage.fillAmount = 1f - (TimeToBuild - minTime) / TimeToBuild;
		// Shows how many orders for this item are queued.
		OrdersCountText.text = list.Count.ToString();
    }


}
