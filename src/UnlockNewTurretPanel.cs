/*
 * Announces a newly unlocked turret and, on confirm, flies its icon to the turret button. Init
 * sets the icon from the turret item. OnEnable resets alpha, scale, position and the button, which
 * Click leaves changed, so a reused panel starts fresh.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockNewTurretPanel : PanelBase
{
    public CanvasGroup group;
    public Image turretImage;
    public Button confirmButton;

    void OnEnable() {
        base.OnEnable();
        group.alpha = 1;
        turretImage.transform.localScale = Vector3.one;
        turretImage.transform.localPosition = new Vector3(0, 70);
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(string turretId) {
        var item = ItemManager.GetTurretItem(turretId);
        turretImage.sprite = item.icon;
    }

    public void Click() {
        SoundManager.PlayButton();
        group.alpha = 0;
        confirmButton.interactable = false;
        // The turret button's world position goes to the screen through the main camera, then into
        // this panel's own rect through the dialog camera. That gives the local target of the
        // move.
        var pos = UIController.share.turretBtn.transform.position;
        var screenPos = Camera.main.WorldToScreenPoint(pos);
        var targetPos = Vector2.zero;
        var result = RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, DialogManager.share.dialogCamera, out targetPos);
        turretImage.transform.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill();
        turretImage.transform.DOLocalMove(targetPos, 0.5f).OnComplete(() =>
        {
            // After the 0.5 s shrink and move, the panel closes and ChestManager's NextNewTurret
            // is called.
            gameObject.SetActive(false);
            ChestManager.inst.NextNewTurret();
        }).SetUpdate(true).SetAutoKill();
    }
}
