/*
 * Each frame copies the Builder chest's state onto the slot: the video tag and the button follow
 * whether it is free now, and the cooldown text shows its remaining time. A click plays a video
 * whose callback counts one more free use today and opens the chest.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store slot for the free chest: opened by ad, a few times a day with a cooldown.
/// </summary>
public class StoreFreeChest : MonoBehaviour
{
    public Button getButton;
    public GameObject videoTag;
    public Text cdText;

    private ChestItem _item;

    private void Start()
    {
        _item = ItemManager.inst.Chests[ChestType.Builder];

        getButton.onClick.AddListener(GetButtonClick);
    }

    private void Update()
    {
        videoTag.SetActive(_item.FreeForVideoNow);
        cdText.transform.parent.gameObject.SetActive(_item.InCd);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        getButton.interactable = _item.FreeForVideoNow;
    }

    public void GetButtonClick()
    {
        // Catches a click made before Update disabled the button.
        if (!_item.FreeForVideoNow)
        {
            return;
        }

        AdManager.GetInstance().ShowVideo("Open Chest:" + _item.type, () =>
        {
            _item.FreeTimesToday++;

            DialogManager.share.OpenChest(_item.type);
        });
    }
}
