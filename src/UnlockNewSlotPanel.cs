/*
 * Announces a newly unlocked turret slot and, on confirm, flies the slot image toward that slot's
 * position on screen. Init must supply the slot. OnEnable undoes what Click leaves behind (hidden
 * group, shrunken and moved image, disabled button), so a reused panel starts fresh.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockNewSlotPanel : PanelBase
{
    public CanvasGroup group;
    public Transform slotImage;
    public Button confirmButton;
    TurretSlot _slot;

    void OnEnable() {
        base.OnEnable();
        group.alpha = 1;
        slotImage.localScale = Vector3.one;
        slotImage.localPosition = Vector3.zero;
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(TurretSlot slot) {
        _slot = slot;
    }

    public void Click() {
        SoundManager.PlayButton();
        // The group is hidden and the button disabled at once, so a second press cannot start
        // another tween.
        group.alpha = 0;
        confirmButton.interactable = false;
        if (_slot)
        {
            // Converts the slot's world position to a screen point with the main camera, then to a
            // local point in the parent's rect with the dialog camera. The image can then tween
            // toward it.
            var pos = Camera.main.WorldToScreenPoint(_slot.transform.position);
            var targetPos = Vector2.zero;
            var result = RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, pos, DialogManager.share.dialogCamera, out targetPos);
            slotImage.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill();
            slotImage.DOLocalMove(targetPos, 0.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                // The panel closes only after the 0.5 s move ends, and then the slot rechecks its
                // status. Without a slot, the panel closes at once.
                _slot.CheckStatus();
            }).SetUpdate(true).SetAutoKill();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
