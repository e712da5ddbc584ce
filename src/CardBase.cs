using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of a chest's contents: the item's icon, name and count.
/// </summary>
public class CardBase : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text countText;

    public virtual void Init(ChestContentDetail content)
    {
        var item = ItemManager.GetItem(content.itemId);
        icon.sprite = item.icon;
        nameText.text = item.displayName;
        countText.text = "x" + content.count;
    }
}
