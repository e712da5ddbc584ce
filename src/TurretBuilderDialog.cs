/*
 * Shows the builder's level and its card and unit counts against the upgrade requirements. The
 * display refreshes each time the dialog is enabled. Upgrading raises the level, subtracts the
 * cards and units, redraws, marks guide step 6 finished and reports the unit spend to tracking.
 */
using UnityEngine.UI;

public class TurretBuilderDialog : DialogBase
{
    public Text currentLvText;
    public Text cardAmountText;
    public Text upgradeCostText;
    public Button upgradeButton;
    public Text buttonText;

    
    void OnEnable() {
        base.OnEnable();
        UpdateCard();
    }

    void UpdateCard() {
        currentLvText.text = $@"当前建造等级：{ItemManager.Builder.Lv}";
        cardAmountText.text = $@"{ItemManager.Builder.Amount}/{ItemManager.Builder.upgradeCards}";

        upgradeCostText.text = $@"{ItemManager.Units}/{ItemManager.Builder.upgradeCosts}";

        // CanUpgrade decides both whether the button can be pressed and which of its two labels it
        // shows.
        upgradeButton.interactable = ItemManager.Builder.CanUpgrade;
        buttonText.text = ItemManager.Builder.CanUpgrade ? "升 星" : "材料不足";
    }

    public void CloseBtnClick() {
        CloseDialog();
    }

    public void UpgradeBtnClick() {
        ItemManager.Builder.Lv++;
        ItemManager.Builder.Amount -= ItemManager.Builder.upgradeCards;
        ItemManager.Units -= ItemManager.Builder.upgradeCosts;
        UpdateCard();
        GuideManager.inst.FinishGuide(6);
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Unit.ToString(), "Upgrade Builder", ItemManager.Builder.upgradeCosts);

    }
}
