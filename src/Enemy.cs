/*
 * Walks a spawned enemy along its way's points while the game runs and calls a defeat when it
 * reaches the last point. When its hit points run out, it pays coins times the income multiple,
 * leaves the spawned list and is destroyed.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private EnemySpawnData _data;
    private Way _way;
    /// <summary>
    /// Starts at 1, so point 0 of the way is never a target.
    /// </summary>
    private int _nextPoint = 1;
    private float _hp;

    public void SetEnemyData(EnemySpawnData data, Way way)
    {
        _data = data;
        _way = way;
        _hp = data.hp;
    }

    void Update()
    {
        if (_way == null || !GameManager.share.IsStart)
        {
            return;
        }

        var target = _way.wayPoints[_nextPoint].position;
        transform.position = Vector3.MoveTowards(transform.position, target, _data.speed * Time.deltaTime);
        if (transform.position != target)
        {
            return;
        }

        _nextPoint++;
        // 走到钥匙，本关失败
        if (_nextPoint >= _way.wayPoints.Length)
        {
            // Clearing the way stops Update, so Defeat fires only once.
            _way = null;
            GameManager.share.Defeat();
        }
    }

    public void TakeDamage(double damage)
    {
        if (_hp <= 0)
        {
            return;
        }

        _hp -= (float) damage;
        if (_hp <= 0)
        {
            ItemManager.Coins += _data.coins * GameManager.share.IncomeMultiple;
            GameManager.share.spawnedEnemies.Remove(this);
            Destroy(gameObject);
        }
    }
}
