using UnityEngine;

/// <summary>
/// Holds a card for each turret of one type.
/// </summary>
public class TurretCardContainer : MonoBehaviour
{
    public TurretType type;
    public GameObject cardPrefab;

    void Start()
    {
        foreach (var item in ItemManager.inst.Turrets[type])
        {
            var card = Instantiate(cardPrefab);
            card.transform.SetParent(transform);
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            card.GetComponent<TurretCard>().InitWithProfile(item);
        }
    }
}
