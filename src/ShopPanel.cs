/*
 * Shows the shop over the game: its own OnEnable calls the PanelBase one, which pauses play, then
 * scrolls to the top. Counters refresh each frame, and the return button hides the panel, letting
 * PanelBase resume time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : PanelBase
{
    public static ShopPanel inst;
    public Text gemsText;
    public Text partsText;
    
    public StoreItem freeGemItem;
    public StoreFreeChest freeChest;
    public ScrollRect view;
    
    private void OnEnable()
    {
        base.OnEnable();
        view.verticalNormalizedPosition = 1.0f;
    }

    private void Awake()
    {
        inst = this;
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
