/*
 * Runs the chest-opening sequence. InitWithChestType rolls the contents, credits them at once,
 * spawns the chest model and builds a hidden summary grid of every card. Each Click while cards
 * remain calls the chest's Popup, and the chest answers through PopupEvent, which shows the next
 * card. The Click after the last card clears the chest and card and reveals the grid.
 * AdditionCardClick can add one extra card after a video.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class OpenChestPanel : PanelBase
{
    public Dictionary<ItemType, GameObject> cardPrefabs = new Dictionary<ItemType, GameObject>();
    public Dictionary<ChestType,GameObject> chestPrefabs = new Dictionary<ChestType, GameObject>();
    public Transform chestPivot;
    public Transform cardMoveEnd;
    public GridLayoutGroup cardGroup;
    public Vector2 cellSize = new Vector2(180, 245);
    public Button additionButton;
    List<ChestContentDetail> _contents;
    Chest _chest;
    int _index;
    GameObject _currentCard;
    ChestType _type;

    public void InitWithChestType(ChestType t) {
        SoundManager.share.PlaySound("ChestPopup");
        _index = 0;
        _type = t;
        additionButton.gameObject.SetActive(true);
        // Items are credited here, before any card is shown, so the player keeps them even if the
        // reveal is skipped or closed.
        _contents = ChestManager.inst.CalculateChestContent(t);
        foreach (var content in _contents) {
            var item = ItemManager.GetItem(content.itemId);
            if (item) {
                item.Amount += content.count;
            }
            if (item && item.itemType == ItemType.Consumable)
            {
                // Looks up the consumable with the same id so tracking can report its consumable
                // type rather than the generic item.
                var consumableItemType = ItemManager.inst.Consumables.Values.ToList().Find(x => x.id == item.id).type;
                TrackingManager.GetInstance().GetCurrency(consumableItemType.ToString(), $"Get From Chest {t}", content.count);
            }
        }
        // The panel is reused, so a chest left over from an earlier opening is destroyed first.
        if (_chest) {
            Destroy(_chest.gameObject);
            _chest = null;
        }
        var chest = Instantiate(chestPrefabs[t]);
        chest.transform.SetParent(transform);
        chest.transform.position = chestPivot.position;
        chest.transform.localScale = Vector3.one;
        _chest = chest.GetComponent<Chest>();
        _chest.PopupEvent = OnChestPopupEvent;
        cardGroup.transform.parent.gameObject.SetActive(false);
        
        InitCardGroup();
    }

    public void OnChestPopupEvent() {
        // Popup events that arrive after the last card do nothing.
        if (_index >= _contents.Count) {
            return;
        }
        var content = _contents[_index];
        var item = ItemManager.GetItem(content.itemId);
        // Contents whose item is not found show no card, but _index still advances so it stays
        // aligned with _contents.
        if (item) {
            SoundManager.share.PlaySound("ChouKa");
            if (_currentCard) {
                Destroy(_currentCard);
                _currentCard = null;
            }
            _currentCard = Instantiate(cardPrefabs[item.itemType]);
            _currentCard.transform.SetParent(transform);
            _currentCard.transform.position = chestPivot.position;
            _currentCard.transform.localScale = Vector3.one;
            _currentCard.GetComponent<CardBase>().Init(content);
            _currentCard.transform.localScale = Vector3.one * 1.2f;
            // The card is set to 1.2 scale and then tweened from 0 up to 1.2 while it flies to
            // cardMoveEnd. SetUpdate(true) keeps both tweens running regardless of Time.timeScale.
            _currentCard.transform.DOScale(0, 0.2f).From().SetUpdate(true).SetAutoKill();
            _currentCard.transform.DOMove(cardMoveEnd.position, 0.2f).SetUpdate(true).SetAutoKill();
        }
        _index++;
    }

    public void Click() {
        if (_index >= _contents.Count) {
            if (_chest) {
                Destroy(_chest.gameObject);
                _chest = null;
            }
            if (_currentCard) {
                Destroy(_currentCard);
                _currentCard = null;
            }
            cardGroup.transform.parent.gameObject.SetActive(true);
            return;
        }
        
        if (_chest) {
            _chest.Popup();
        }
        
    }
    
    void InitCardGroup() {
        // Destroy takes effect at the end of the frame, so childCount stays stable during this
        // loop.
        for (int i = 0; i < cardGroup.transform.childCount; i++)
        {
            Destroy(cardGroup.transform.GetChild(i).gameObject);
        }
        var amount = _contents.Count;
        var r = cardGroup.GetComponent<RectTransform>().rect;
        // Finds the smallest square grid that holds every card. Take a rect height of 735 and a
        // cell height of 245: the grid starts at 3 rows, and 10 cards push it to 4, because 9
        // cells are too few.
        var rows = (int) (r.height / cellSize.y);
        while (amount > rows * rows) {
            rows++;
        }

        // Shrinks the cells so the rows fit the height. In that example the scale is 735 / 4 / 245
        // = 0.75, which gives 135 × 183.75 cells.
        var scale = r.height / rows / cellSize.y;
        cardGroup.cellSize = scale * cellSize;
        foreach (var content in _contents) {
            var item = ItemManager.GetItem(content.itemId);
            if (item)
            {
                // Each card sits in a plain RectTransform holder. The grid sizes the holder, while
                // the card keeps its own scale inside it.
                var parent = new GameObject();
                parent.AddComponent<RectTransform>();
                parent.transform.SetParent(cardGroup.transform);
                parent.transform.localPosition = Vector3.zero;
                parent.transform.localScale = Vector3.one;
                var card = GameObject.Instantiate(cardPrefabs[item.itemType]);
                card.transform.SetParent(parent.transform);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = scale * Vector3.one;
                card.GetComponent<CardBase>().Init(content);
            }
        }
    }

    public void CloseClick() {
        SoundManager.PlayButton();
        gameObject.SetActive(false);
        ChestManager.inst.CheckUnlockNewTurret();
    }

    public void AdditionCardClick() {
        SoundManager.PlayButton();
        PlatformAssistant.inst.PlayVideo(()=> {
            // The extra card is granted at once and joins the grid of the other cards.
            var content = ChestManager.inst.GetAdditionCard(_type);
            ItemManager.GetItem(content.itemId).Amount += content.count;
            _contents.Add(content);
            InitCardGroup();
            // The extra card is offered once per opening. InitWithChestType shows the button
            // again.
            additionButton.gameObject.SetActive(false);
        });
    }
    
}
