/*
 * Holds the two canvases, the main panels and the guide buttons, and gates the buttons on the best
 * level reached each frame. Clicks open panels, which pause play through PanelBase, and level
 * start and end are passed on to MainPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController share;
    
    [Header("Canvas")]
    public Canvas mainCanvas;
    public Canvas dialogCanvas;

    [Header("Panels")]
    public MainPanel mainPanel;
    public GameObject turretPanel;
    public GameObject shopPanel;

    [Header("Guide")]
    public Button buyBtn;
    public Button turretBtn;
    public Button shopBtn;
    public Button doubleDamageBtn;
    public Button doubleEarningBtn;
    public Button autoMergeBtn;

    private void Awake()
    {
        share = this;
    }

    void Start()
    {
        // The main canvas is drawn by the main camera two units in front of it.
        mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        mainCanvas.worldCamera = Camera.main;
        mainCanvas.planeDistance = 2;
    }

    void Update()
    {
        // Unlocks by best level: turret above 10, shop from 14, auto merge above 20, double damage
        // and double earning above 25. Each field may be left empty.
        if (turretBtn != null)
        {
            turretBtn.interactable = Level.BestLevel > 10;
        }

        if (shopBtn != null)
        {
            shopBtn.interactable = Level.BestLevel >= 14;
        }

        if (doubleDamageBtn != null)
        {
            doubleDamageBtn.interactable = Level.BestLevel > 25;
        }

        if (doubleEarningBtn != null)
        {
            doubleEarningBtn.interactable = Level.BestLevel > 25;
        }

        if (autoMergeBtn != null)
        {
            // Auto merge is hidden rather than greyed out.
            autoMergeBtn.gameObject.SetActive(Level.BestLevel > 20);
        }
    }

    public void StageButtonClick()
    {
        GameManager.share.ResetStage();
    }

    public void TurretBtnClick()
    {
        SoundManager.PlayButton();
        turretPanel.SetActive(true);
        GuideManager.inst.Guide();
    }

    public void ShopBtnClick()
    {
        SoundManager.PlayButton();
        shopPanel.SetActive(true);
        GuideManager.inst.Guide();
    }

    public void StartLevel()
    {
        mainPanel.StartLevel();
    }

    public void LevelOver(bool isSuccess)
    {
        mainPanel.LevelOver(isSuccess);
    }
}
