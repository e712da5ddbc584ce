/*
 * A level number label that tweens its scale over half a second: up to 1.5, back to 1, or down to
 * zero and then destroys its object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelTag : MonoBehaviour
{
    public Text levelText;
    public int levelId;

    public void InitWithLevel(int level)
    {
        levelId = level;
        levelText.text = level.ToString();
    }

    public void Enlarge()
    {
        transform.DOScale(1.5f * Vector3.one, 0.5f);
    }

    public void Shrink()
    {
        transform.DOScale(Vector3.one, 0.5f);
    }

    public void Disappear()
    {
        transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => Destroy(gameObject));
    }
}
