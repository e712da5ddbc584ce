/*
 * Shows the merge-area slot count and the card and unit counts against the upgrade requirements,
 * refreshing each time the dialog is enabled. Upgrading raises Location's level, subtracts the
 * cards and units, and redraws the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class TurretLocationDialog : DialogBase
{
    public Text currentLvText;
    public GameObject costsParent;
    public Text cardAmountText;
    public Text upgradeCostText;
    public Button upgradeButton;
    public Text buttonText;

    
    void OnEnable() {
        base.OnEnable();
        UpdateCard();
    }

    void UpdateCard() {
        // The slot count is the level plus 7, so level 3 shows 10 slots.
        var amount = ItemManager.Location.Lv + 7;
        currentLvText.text = $@"当前合成区域位置数：{amount}";
        // At the maximum level the cost row is hidden, and the button label below switches to the
        // max-level text.
        costsParent.SetActive(!ItemManager.Location.IsMax);
        cardAmountText.text = $@"{ItemManager.Location.Amount}/{ItemManager.Location.upgradeCards}";

        upgradeCostText.text = $@"{ItemManager.Units}/{ItemManager.Location.upgradeCosts}";

        upgradeButton.interactable = ItemManager.Location.CanUpgrade;
        // The max-level label wins first. Below the maximum, CanUpgrade picks between the upgrade
        // and not-enough labels.
        buttonText.text = ItemManager.Location.IsMax ? "已满级" : ItemManager.Location.CanUpgrade ? "升 星" : "材料不足";
    }

    public void CloseBtnClick() {
        CloseDialog();
    }

    public void UpgradeBtnClick() {
        ItemManager.Location.Lv++;
        ItemManager.Location.Amount -= ItemManager.Location.upgradeCards;
        ItemManager.Units -= ItemManager.Location.upgradeCosts;
        UpdateCard();
    }
}
