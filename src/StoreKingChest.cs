/*
 * Drives the King chest's shop button. Update shows the lock, video, cooldown and price tags based
 * on Level.BestLevel and the shared ChestItem, and a click opens the chest through a rewarded
 * video or for gems.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreKingChest : MonoBehaviour
{
    public Button getButton;
    public GameObject videoTag;
    public GameObject unlockLevelTag;
    public Text priceText;
    public Text cdText;

    private ChestItem _item;

    private void Start()
    {
        _item = ItemManager.inst.Chests[ChestType.King];

        getButton.onClick.AddListener(GetButtonClick);

    }

    private void Update()
    {
        unlockLevelTag.SetActive(Level.BestLevel < _item.freeUnlockLevel);
        videoTag.SetActive(Level.BestLevel >= _item.freeUnlockLevel && _item.FreeForVideoNow);
        cdText.transform.parent.gameObject.SetActive(_item.InCd && Level.BestLevel >= _item.freeUnlockLevel);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        // Price shows while the chest is still locked or while the free claim is cooling down.
        priceText.transform.parent.gameObject.SetActive(Level.BestLevel < _item.freeUnlockLevel || _item.InCd);
        priceText.text = _item.price.ToString();
    }

    public void GetButtonClick()
    {
        // free for video
        if (_item.FreeForVideoNow && Level.BestLevel >= _item.freeUnlockLevel)
        {
            // Video claims need the unlock level; below it, the click falls through to the gem
            // purchase.
            AdManager.GetInstance().ShowVideo("Open Chest:" + ChestType.King, () =>
            {
                // The free count rises only inside the video callback.
                _item.FreeTimesToday++;

                DialogManager.share.OpenChest(ChestType.King);
            });

            return;
        }

        // buy with gem
        if (ItemManager.Gems < _item.price)
        {
            print("buy chest \"" + _item.type + "\" not enough gems!");

            return;
        }

        // Gems are taken before the chest opens; a shortfall returns above without any change.
        ItemManager.Gems -= _item.price;

        // track for consuming gem here
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy Chest " + ChestType.King.ToString(), _item.price);

        //reward open chest here
        DialogManager.share.OpenChest(ChestType.King);

        print("buy chest:" + _item.type + " success!");
    }

}
