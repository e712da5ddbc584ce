/*
 * Opens the game's dialogs and panels from inspector references and keeps a blur effect on the
 * main camera while blurred dialogs are open. Each Show method does nothing if its object is
 * unassigned or already active; otherwise it raises the blur count where it blurs and activates
 * the object. DialogBase calls CloseDialog as each dialog disables, and the blur turns off when
 * the count returns to zero. The manager also opens the slot unlock panel when TurretSlot raises
 * UnlockSlotEvent.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Set in Awake; DialogBase checks it for null before use.
    /// </summary>
    public static DialogManager share;

    #endregion

    public Camera dialogCamera;

    public GameObject turretInfoDialog;
    public GameObject turretBuilderDialog;
    public GameObject turretLocationDialog;

    public GameObject doubleDamageDialog;
    public GameObject doubleIncomeDialog;

    public GameObject settingDialog;

    public GameObject openChestPanel;
    public GameObject offlineDialog;
    public GameObject unlockSlotPanel;
    public GameObject unlockTurretPanel;

    /// <summary>
    /// Number of blurred dialogs still open; the blur stays on while this is above zero.
    /// </summary>
    private int _blurCount;

    void Awake()
    {
        share = this;
    }

    private void OnEnable()
    {
        // Static event: unsubscribing in OnDisable keeps a disabled or destroyed manager from
        // being called.
        TurretSlot.UnlockSlotEvent += OnUnlockSlotEvent;
    }

    private void OnDisable()
    {
        TurretSlot.UnlockSlotEvent -= OnUnlockSlotEvent;
    }

    void OnUnlockSlotEvent(TurretSlot slot)
    {
        if (unlockSlotPanel == null || unlockSlotPanel.activeInHierarchy) return;
        unlockSlotPanel.SetActive(true);
        unlockSlotPanel.GetComponent<UnlockNewSlotPanel>().Init(slot);
    }

    /// <summary>
    /// Adds the Blur component on first use and reuses it afterwards; this needs a main camera.
    /// </summary>
    void BlurBackground()
    {
        _blurCount++;
        // 添加 模糊画面特效 并且启用
        var blur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        if (blur == null)
        {
            blur = Camera.main.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
        }

        blur.enabled = true;
    }

    public void CloseDialog()
    {
        _blurCount--;
        // Clamped so that extra closes cannot leave the count negative. Otherwise a count of -1
        // would reach only 0 on the next open and -1 on its close, and the blur would never be
        // switched off.
        if (_blurCount < 0)
        {
            _blurCount = 0;
        }

        // Without a main camera the blur is not touched, though the count is still lowered.
        if (Camera.main != null && _blurCount == 0)
        {
            var blur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
            if (blur)
            {
                blur.enabled = false;
            }
        }
    }

    public void ShowTurretInfoDialog(TurretItem item)
    {
        // The active check stops a repeated call from counting the blur twice for one open dialog.
        if (turretInfoDialog == null || turretInfoDialog.activeInHierarchy) return;
        BlurBackground();
        turretInfoDialog.SetActive(true);
        // Initialized after activation, so the dialog's Awake has already run.
        turretInfoDialog.GetComponent<TurretInfoDialog>().InitWithProfile(item);
    }

    public void ShowToolDialog(ToolItemType t)
    {
        // Any type other than Builder opens the location dialog.
        if (t == ToolItemType.Builder)
        {
            ShowTurretBuilderDialog();
        }
        else
        {
            ShowTurretLocationDialog();
        }
    }

    public void ShowTurretBuilderDialog()
    {
        if (turretBuilderDialog == null || turretBuilderDialog.activeInHierarchy) return;
        BlurBackground();
        turretBuilderDialog.SetActive(true);
    }

    public void ShowTurretLocationDialog()
    {
        if (turretLocationDialog == null || turretLocationDialog.activeInHierarchy) return;
        BlurBackground();
        turretLocationDialog.SetActive(true);
    }

    public void ShowDoubleDamageDialog()
    {
        if (doubleDamageDialog == null || doubleDamageDialog.activeInHierarchy) return;
        BlurBackground();
        doubleDamageDialog.SetActive(true);
    }

    public void ShowDoubleIncomeDialog()
    {
        if (doubleIncomeDialog == null || doubleIncomeDialog.activeInHierarchy) return;
        BlurBackground();
        doubleIncomeDialog.SetActive(true);
    }

    public void ShowSettingDialog()
    {
        if (settingDialog == null || settingDialog.activeInHierarchy) return;
        BlurBackground();
        settingDialog.SetActive(true);
    }

    public void OpenChest(ChestType t)
    {
        if (openChestPanel == null || openChestPanel.activeInHierarchy) return;
        // The chest and unlock panels blur nothing, and closing them releases no blur.
        openChestPanel.GetComponent<OpenChestPanel>().InitWithChestType(t);
        openChestPanel.SetActive(true);
    }

    public void ShowOfflineDialog(int num)
    {
        if (offlineDialog == null || offlineDialog.activeInHierarchy) return;
        BlurBackground();
        offlineDialog.GetComponent<OfflineDialog>().InitWithCoinNum(num);
        offlineDialog.SetActive(true);
    }

    public void ShowUnlockNewTurretPanel(string turretId)
    {
        if (unlockTurretPanel == null || unlockTurretPanel.activeInHierarchy) return;
        unlockTurretPanel.GetComponent<UnlockNewTurretPanel>().Init(turretId);
        unlockTurretPanel.SetActive(true);
    }
}
