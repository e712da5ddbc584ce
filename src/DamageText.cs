/*
 * Shows one floating damage number: ShowDamage places a pooled text at a world target's screen
 * position and styles it by crit and turret type. It then pops and lifts the text for half a
 * second and hands it back to DamageTextPool when the scale tween ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

// 伤害文字
public class DamageText : SerializedMonoBehaviour
{
    public Text damageText;
    public Outline outline;
    public Dictionary<TurretType, Color> colors = new Dictionary<TurretType, Color>();
    
    public void Recycle()
    {
        DamageTextPool.share.RecycleText(this);
    }

    public void ShowDamage(Transform target, double damage, bool isCrit, TurretType t)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(target.position);
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPos,
            Camera.main, out pos);
        transform.localPosition = pos;
        // Starts at zero size so the bounce tween grows it from nothing.
        transform.localScale = 0 * Vector3.one;
        outline.effectColor = isCrit ? Color.red : Color.black;
        damageText.fontSize = isCrit ? 30 : 25;
        damageText.fontStyle = isCrit ? FontStyle.Italic : FontStyle.Normal;
        // Non-crit hits read colors[t], so every turret type shown this way must have an entry;
        // crits ignore the dictionary.
        damageText.color = isCrit ? Color.white : colors[t];
        damageText.text = Utils.ConvertToSymbol(damage);

        transform.DOBlendableLocalMoveBy(new Vector3(0, isCrit ? 100 : 80, 0), 0.5f);
        transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).OnComplete(Recycle);
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }
}
