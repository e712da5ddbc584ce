/*
 * Pools DamageText objects: GetText hands out a queued one, or builds a new one under poolRoot
 * when the queue is empty, and RecycleText hides a text and queues it again for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageTextPool : MonoBehaviour
{
    private Queue<DamageText> _pool = new Queue<DamageText>();
    public Transform poolRoot;
    public GameObject prefab;
    public static DamageTextPool share;

    private void Awake()
    {
        share = this;
    }

    public DamageText GetText()
    {
        if (_pool.Count == 0)
        {
            var newText = Instantiate(prefab);
            newText.transform.SetParent(poolRoot);
            newText.transform.localPosition = Vector3.zero;
            newText.transform.localScale = Vector3.zero;
            newText.transform.localEulerAngles = Vector3.zero;
            // It is queued and at once dequeued below, so an empty pool still returns the new
            // text; ShowDamage turns it on.
            _pool.Enqueue(newText.GetComponent<DamageText>());
        }

        return _pool.Dequeue();
    }

    public void RecycleText(DamageText t)
    {
        t.gameObject.SetActive(false);
        _pool.Enqueue(t);
    }
}
