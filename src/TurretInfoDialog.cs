/*
 * Fills a turret detail dialog. InitWithProfile clears and rebuilds the extra and base property
 * bars, then sets selection state, upgrade requirements and combat power. SelectBtnClick and
 * UpgradeBtnClick change the turret and call InitWithProfile again to redraw. Each also marks a
 * guide step finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretInfoDialog : DialogBase
{
    public Text title;
    public TurretCard card;
    public Transform extraPropertyBg;
    public GameObject extraPropertyBarPrefab;
    public Text currentCombatText;
    public Text nextCombatText;
    public Transform basePropertyBg;
    public GameObject basePropertyPrefab;
    public GameObject selectedTag;
    public GameObject selectBtn;
    public Text upgradeCardsText;
    public Text upgradeCostsText;
    public Button upgradeBtn;
    public Text upgradeBtnText;
    private TurretItem _item;

    public void InitWithProfile(TurretItem item) {
        _item = item;
        title.text = _item.name;
        card.InitWithProfile(item);
        // Destroy is deferred to the end of the frame, so the old bars stay counted while this
        // loop runs.
        for (var i = 0; i < extraPropertyBg.childCount; i++) {
            Destroy(extraPropertyBg.GetChild(i).gameObject);
        }
        // Extra properties are added in reverse list order, so the last entry comes first. Each
        // bar gets the turret level to decide whether it is locked.
        for (var i = item.extraProperties.Count-1; i >=0; i--) {
            var bar = GameObject.Instantiate(extraPropertyBarPrefab);
            bar.transform.SetParent(extraPropertyBg);
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localRotation = Quaternion.identity;
            bar.transform.localScale = Vector3.one;
            bar.GetComponent<TurretExtraPropertyBar>().Init(item.extraProperties[i],item.Lv);
        }

        for (var i = 0; i < basePropertyBg.childCount; i++) {
            Destroy(basePropertyBg.GetChild(i).gameObject);
        }

        // The same index reads both CurrentBaseProperties and NextBaseProperties, so the two lists
        // must match in length and order. Only entries marked isDisplay get a bar.
        for (var i = 0; i < item.CurrentBaseProperties.Count; i++) {
            if (item.CurrentBaseProperties[i].isDisplay) {
                var bar = GameObject.Instantiate(basePropertyPrefab);
                bar.transform.SetParent(basePropertyBg);
                bar.transform.localPosition = Vector3.zero;
                bar.transform.localRotation = Quaternion.identity;
                bar.transform.localScale = Vector3.one;
                bar.GetComponent<TurretBasePropertyBar>().Init(item.CurrentBaseProperties[i], item.NextBaseProperties[i]);
            }
        }

        selectedTag.SetActive(item.Selected);
        selectBtn.SetActive(!item.Selected);
        upgradeCardsText.text = $@"{item.Amount}/{item.UpgradeConsume.cards}";
        upgradeCostsText.text = $@"{ItemManager.Units}/{item.UpgradeConsume.units}";
        upgradeBtn.interactable = item.CanUpgrade;
        // The max-level label wins over everything else. A turret at lvMax shows it even if
        // CanUpgrade is true; below lvMax, CanUpgrade picks between the upgrade and not-enough
        // labels.
        upgradeBtnText.text = item.Lv>=item.lvMax ? "已满级" : item.CanUpgrade ? "升 星" : "材料不足";
        currentCombatText.text = item.CombatPower.ToString();
        nextCombatText.text = item.NextCombatPower.ToString();

    }
    
    public void CloseBtnClick() {
        CloseDialog();
    }

    public void SelectBtnClick() {
        // The selection is keyed by turret type, so choosing this turret replaces any earlier pick
        // of the same type.
        ItemManager.selectedTurrets[_item.type] = _item;
        // Redraws so the selected tag and select button swap.
        InitWithProfile(_item);
        GuideManager.inst.FinishGuide(8);
    }

    public void UpgradeBtnClick() {
        // The cost of the current level, the one CanUpgrade checked, is charged and tracked
        // before Lv rises.
        _item.Amount -= _item.UpgradeConsume.cards;
        ItemManager.Units -= _item.UpgradeConsume.units;
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Unit.ToString(), $"Upgrade Turret {_item.displayName}", _item.UpgradeConsume.units);
        _item.Lv++;
        InitWithProfile(_item);
        GuideManager.inst.FinishGuide(4);
        // Level-up tracking runs after Lv has risen, so it reports the new level.
        TrackingManager.GetInstance().LevelUp(_item);


    }
}
