/*
 * Shows one extra turret property as an icon and a text, with the icon chosen from the icons map
 * by property type. The bar destroys itself when disabled, so the dialog rebuilds it on every
 * refresh.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class TurretExtraPropertyBar : SerializedMonoBehaviour
{
    public Image propertyIcon;
    public Text descText;
    public Dictionary<TurretPropertyType, Sprite> icons = new Dictionary<TurretPropertyType, Sprite>();
    void OnDisable() {
        Destroy(gameObject);
    }
    
    public void Init(TurretExtraProperty p,int lv) {
        propertyIcon.sprite = icons[p.type];
        propertyIcon.SetNativeSize();
        // A property is locked while unlockLv is above the turret's level. Locked properties show
        // gray text with the unlock level, and unlocked ones show green text with a percentage.
        if (p.unlockLv>lv) {
            descText.color = Color.gray;
            descText.text = $@"{p.unlockLv}星解锁";
        }
        else {
            descText.color = Color.green;
            // The fraction becomes a truncated whole percent, so 0.25 shows 25%.
            var percent = (int) (p.value * 100);
            descText.text = $@"{TurretItem.GetPropertyName(p.type)}+{percent}%";
        }
    }
}
