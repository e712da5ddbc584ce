/*
 * Sets the icon and name once in InitWithProfile, then redraws the level, the cards held and
 * needed, and the selected and locked tags every frame so they follow changes to the item.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A turret's card: icon, name, level and cards held; tapping it opens the turret's info dialog.
/// </summary>
public class TurretCard : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text lvText;
    public Text cardsText;
    public GameObject selectedTag;
    public GameObject lockedTag;

    private TurretItem _item;

    public void InitWithProfile(TurretItem item)
    {
        _item = item;
        icon.sprite = item.icon;
        nameText.text = item.displayName;
        Refresh();
    }

    void Update()
    {
        // Nothing is drawn before InitWithProfile sets the item.
        if (_item != null)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        lvText.text = "Lv." + _item.Lv;
        // For example, 3 cards held of 10 needed for the next upgrade shows 3/10.
        cardsText.text = $@"{_item.Amount}/{_item.UpgradeConsume.cards}";
        selectedTag.SetActive(_item.Selected);
        lockedTag.SetActive(!_item.Unlocked);
    }

    public void Click()
    {
        SoundManager.PlayButton();
        DialogManager.share.ShowTurretInfoDialog(_item);
    }
}
