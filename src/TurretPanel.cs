/*
 * Shows the turret panel: opening it pauses play through PanelBase and scrolls the list to the
 * top, the gem and parts counters refresh every frame, and the return button closes it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class TurretPanel : PanelBase
{
    public static TurretPanel inst;
    public Text gemsText;
    public Text partsText;
    
    public List<TurretCardContainer> cardContainers = new List<TurretCardContainer>();

    public Transform builder;
    public Transform location;

    public ScrollRect view;
    
    private void OnEnable()
    {
        base.OnEnable();
        view.verticalNormalizedPosition = 1.0f;
    }

    private void Awake()
    {
        inst = this;
        // Builder and location buttons open the tool dialog for their own item type; listeners are
        // wired once, in Awake.
        builder.GetComponent<Button>().onClick.AddListener(() => DialogManager.share.ShowToolDialog(ToolItemType.Builder));
        location.GetComponent<Button>().onClick.AddListener(() => DialogManager.share.ShowToolDialog(ToolItemType.Location));
    }

    void Update()
    {
        gemsText.text = ItemManager.Gems.ToString();
        partsText.text = ItemManager.Units.ToString();
    }

    public void ReturnBtnClick()
    {
        SoundManager.PlayButtonClose();
        gameObject.SetActive(false);
    }
}
