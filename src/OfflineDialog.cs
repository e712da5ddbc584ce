/*
 * Shows an offline coin amount, which InitWithCoinNum must set first. Closing grants that amount
 * once. A finished rewarded video grants three times the amount instead and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineDialog : DialogBase
{
    public Text coinText;
    int _coins;
    

    public void InitWithCoinNum(int num) {
        _coins = num;
        coinText.text = Utils.ConvertToSymbol(_coins, 2);
    }

    public void VideoBtnClick() {
        AdManager.GetInstance().ShowVideo("离线收益x3", () =>
        {
            ItemManager.Coins += (3 * _coins);
            CloseDialog(null);
        });
        
    }

    public void Close() {
        ItemManager.Coins += _coins;
        CloseDialog(null);
    }
}
