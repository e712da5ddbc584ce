/*
 * Shows one base turret property: its current value, the gain at the next level and two fill bars
 * for current and next. The bar destroys itself when disabled, so dialogs rebuild it on every
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBasePropertyBar : MonoBehaviour
{
    public Text propertyName;
    public Image processImage;
    public Image nextProcessImage;
    public Text value;
    public Text nextValue;

    void OnDisable() {
        Destroy(gameObject);
    }

    public void Init(TurretPropertyValue current, TurretPropertyValue next) {
        propertyName.text = TurretItem.GetPropertyName(current.type);
        value.text = $@"{current.value:N0}";
        // The gain shows only when the next value is higher. For example, 120 rising to 150 shows
        // "+30".
        nextValue.gameObject.SetActive(current.value!=next.value && next.value>current.value);
        nextValue.text = $@"+{next.value-current.value:N0}";
        processImage.fillAmount = current.value / current.maxValue;
        nextProcessImage.fillAmount = next.value /  next.maxValue;
    }
}
