/*
 * Shows one shop entry and handles its get button. Start looks up the entry's StoreItemData in
 * ShopManager by type and itemId and fills in the icon, name and amount. Update then calls
 * InitWithItem every frame, so the panels follow the data's live cooldown, video and sold-out
 * state. A click grants the first claim free, otherwise plays a rewarded video when one is
 * available, otherwise charges gems. Each grant adds amount to the matching ItemManager currency
 * and is reported to TrackingManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


public class StoreItem : MonoBehaviour
{
    public StoreItemType type;
    /// <summary>
    /// The inspector dropdown for this field is filled by CustomAdd.
    /// </summary>
    [ValueDropdown("CustomAdd", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    public string itemId;

    public Image chestImage;
    public Text nameText;
    public Text amountText;

    public GameObject pricePanel;
    public Text priceText;

    public GameObject videoPanel;
    public Text freeRemainingText;

    public GameObject cdPanel;
    public Text cdText;

    public GameObject soldOutPanel;

    public Button getButton;



    private StoreItemData _item;

    /// <summary>
    /// Stored per itemId and defaults to true, so each item's first claim is free once; the first
    /// claim sets it to false.
    /// </summary>
    private bool FirstToGet
    {
        get { return ES3.Load("FirstToGet_" + itemId, true); }
        set { ES3.Save("FirstToGet_" + itemId, value); }

    }

    private void Start()
    {
        _item = ShopManager.share.storeDatas[type].Find(x => x.id == itemId);

        if (chestImage != null)
        {
            chestImage.sprite = _item.icon;
        }

        if (nameText != null)
        {
            nameText.text = _item.displayName;
        }

        if (amountText != null)
        {
            amountText.text = "X" + _item.amount;
        }
    }

    private void Update()
    {
        InitWithItem();
    }

    public void InitWithItem()
    {
        // Returns early until Start has set _item.
        if (_item == null)
            return;

        if (cdPanel != null)
        {
            cdPanel.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut);
        }

        if (cdText != null)
        {
            cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        }

        if (pricePanel != null)
        {
            // Price is hidden while a free video claim is available, so an item with a price can
            // show the video panel instead.
            pricePanel.SetActive(_item.price > 0 && !_item.FreeForVideoNow);
        }

        if (priceText != null)
        {
            priceText.text = _item.price.ToString();
        }

        if (videoPanel != null)
        {
            videoPanel.SetActive(_item.FreeForVideoNow);
        }

        if (freeRemainingText != null)
        {
            freeRemainingText.gameObject.SetActive(!_item.SoldOut);
            freeRemainingText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }

        if (soldOutPanel != null)
        {
            soldOutPanel.SetActive(_item.SoldOut);
        }

        if (getButton != null)
        {
            // SoldOut and InCd are both false when price is above zero, so items with a price stay
            // clickable.
            getButton.interactable = !_item.SoldOut && !_item.InCd;
        }
    }

    IEnumerable CustomAdd()
    {
        // Lists the ids of StoreItemData objects loaded in the open scenes whose type matches this
        // item's type.
        return FindObjectsOfType<StoreItemData>().Where(x => x.type == type).Select(x => new ValueDropdownItem(x.id, x.id));
    }

    public void GetForFree()
    {
        // Setting FreeTimesToday also records the claim time, which starts the freeInterval
        // cooldown.
        _item.FreeTimesToday++;

        // Types other than these three add nothing but are still tracked.
        switch (type)
        {
            case StoreItemType.Gem:
                ItemManager.Gems += _item.amount;
                break;
            case StoreItemType.Unit:
                ItemManager.Units += _item.amount;
                break;
            case StoreItemType.TechFragment:
                ItemManager.TechFragments += _item.amount;
                break;
        }

        TrackingManager.GetInstance().GetCurrency(type.ToString(), "Free For Video", _item.amount);
    }

    public void GetButtonClick()
    {
        // first to get will free
        if (_item.freeForVideo && FirstToGet)
        {
            FirstToGet = false;
            GetForFree();
            GuideManager.inst.Guide();
            return;
        }

        // free for video
        if (_item.FreeForVideoNow)
        {
            // GetForFree runs later, as the callback passed to ShowVideo, not here.
            AdManager.GetInstance().ShowVideo("FreeGems", GetForFree);

            return;
        }

        // buy with gem
        if (ItemManager.Gems < _item.price)
        {
            print("buy item \"" + _item.type + "\" not enough gems!");

            return;
        }

        ItemManager.Gems -= _item.price;

        // track for consuming gem here
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy items " + type.ToString(), _item.price);

        switch (type)
        {
            case StoreItemType.Gem:
                ItemManager.Gems += _item.amount;
                break;
            case StoreItemType.Unit:
                ItemManager.Units += _item.amount;
                break;
            case StoreItemType.TechFragment:
                ItemManager.TechFragments += _item.amount;
                break;
        }

        TrackingManager.GetInstance().GetCurrency(type.ToString(), "Get from store", _item.amount);
    }


}
