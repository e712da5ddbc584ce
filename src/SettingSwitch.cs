/*
 * A two-state toggle that slides a knob between two anchor transforms and swaps the background
 * sprite. Init sets the state without raising onValueChanged or animating. Click flips the state,
 * notifies listeners, then tweens the knob.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingSwitch : MonoBehaviour
{
    public Image bgImage;
    public Sprite onBgSprite;
    public Sprite offBgSprite;
    public Transform on;
    public Transform off;
    public Transform switchTag;
    public SettingSwitchEvent onValueChanged;
    public bool IsOn { get; set; }
    public void Init(bool isOn) {
        IsOn = isOn;
        // The on state places the knob at the off anchor, and the off state places it at the on
        // anchor. Click uses the same mapping.
        switchTag.position = IsOn ? off.position : on.position;
        bgImage.sprite = IsOn ? onBgSprite : offBgSprite;
    }
    public void Click()
    {
        IsOn = !IsOn;
        onValueChanged?.Invoke(IsOn);
        switchTag.DOMove(IsOn ? off.position : on.position, 0.2f).SetUpdate(true).SetAutoKill();
        bgImage.sprite = IsOn ? onBgSprite : offBgSprite;
    }
    
    [System.Serializable]
    public class  SettingSwitchEvent:UnityEvent<bool> {}
}
