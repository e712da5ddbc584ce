/*
 * A singleton component that runs one level at a time. StartGame's coroutine loads the current
 * LevelData and, after a short delay, sets the started flag. From then on, Update spawns enemies
 * from two waves on independent timers, keeps turrets at the builder level, runs timed
 * auto-merging, and calls Victory once every wave entry has been counted and no spawned enemy
 * remains. Victory and Defeat reset the shared spawn counters and enemy list, change
 * Level.CurrentLevel, and start the next round through StartGame. RemainingEnemies and Update both
 * read _levelData, so they rely on that coroutine having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static GameManager share;

    /// <summary>
    /// Both events start as empty lambdas, so they can be invoked directly even when nothing is
    /// subscribed.
    /// </summary>
    public static Action StartEvent = () => { };

    public static Action BuyTurretEvent = () => { };

    [HideInInspector] public List<Enemy> spawnedEnemies = new List<Enemy>();

    /// <summary>
    /// Seconds until the next auto-merge attempt; it is reloaded with 1 after each attempt.
    /// </summary>
    private float _autoMergeTimer = 0;
    private Chapter _chapter;

    private Map _map;
    private LevelData _levelData;
    /// <summary>
    /// Each wave has its own countdown and its own count of entries taken. The sum of the two
    /// counts is compared with the level's EnemyAmount.
    /// </summary>
    private float _spawnEnemyTimer1;
    private float _spawnEnemyTimer2;
    private int _spawned1;
    private int _spawned2;

    private bool _startGame = false;

    private GameObject _enemyRoot;
    private GameObject _endKey;

    public Transform SpawnPoint => _map.ways[0].SpawnPoint;

    public int DamageMultiple => TimeManager.RemainingTime("DoubleDamage") > 0 ? 2 : 1;
    public int IncomeMultiple => TimeManager.RemainingTime("DoubleIncome") > 0 ? 2 : 1;

    public bool IsStart => _startGame;

    /// <summary>
    /// 剩余敌人数量
    /// </summary>
    public int RemainingEnemies
    {
        get
        {
            // Until both waves have finished, this reports the full level total rather than a live
            // count. For example, with EnemyAmount 20 and 12 entries taken, it returns 20. Once
            // all 20 are taken, it returns the number still alive.
            if (_spawned1 + _spawned2 < _levelData.EnemyAmount)
            {
                return _levelData.EnemyAmount;
            }

            return spawnedEnemies.Count;
        }
    }

    #region cycle

    private void Awake()
    {
        share = this;
    }

    private void OnEnable()
    {
        SelectedTurrets.SelectTurretEvent += OnSelectTurretEvent;
    }

    private void OnDisable()
    {
        SelectedTurrets.SelectTurretEvent -= OnSelectTurretEvent;
    }

    /// <summary>
    /// Swaps every turret of the selected type on plates and slots for a new instance of the
    /// current prefab, keeping its level. Target is cleared first because CreateTurretOnPlate does
    /// nothing on an occupied plate.
    /// </summary>
    private void OnSelectTurretEvent(TurretType t)
    {
        var plates = GetAllTowerPlates();
        foreach (var plate in plates)
        {
            if (plate.Target != null && plate.Target.Type == t)
            {
                var lv = plate.Target.Lv;
                Destroy(plate.Target.gameObject);
                plate.Target = null;
                CreateTurretOnPlate(plate, t, lv);
            }
        }
    }

    void Start()
    {
        _map = Map.inst;

        _enemyRoot = GameObject.Find("EnemyRoot");
        if (_enemyRoot == null)
        {
            _enemyRoot = new GameObject("EnemyRoot");
        }

        // The key object is placed 0.5 units above the last waypoint of the first way.
        var pos = _map.ways[0].wayPoints.Last().position;
        pos.y += 0.5f;
        _endKey = Instantiate(Resources.Load("Public_yaoshi", typeof(GameObject)), pos, Quaternion.identity) as GameObject;

        // _endKey must exist before this call, because StartGame activates it.
        StartGame();
    }

    void Update()
    {
        if (!_startGame)
        {
            return;
        }

        // 本关所有怪物生成数量和场景里剩余的怪物数量都为0时，本关通关
        if (_spawned1 + _spawned2 == _levelData.EnemyAmount && spawnedEnemies.Count == 0)
        {
            Victory();
            return;
        }

        // MoveTowards stops at exactly 0, so the equality checks in CountEnemiesSpawnerTimer are
        // reached.
        _spawnEnemyTimer1 = Mathf.MoveTowards(_spawnEnemyTimer1, 0, Time.deltaTime);
        _spawnEnemyTimer2 = Mathf.MoveTowards(_spawnEnemyTimer2, 0, Time.deltaTime);
        CountEnemiesSpawnerTimer();

        AutoMerge();

        CheckTurret();
    }

    void CountEnemiesSpawnerTimer()
    {
        // The timer is reloaded even after the wave is exhausted. The counter is incremented
        // before the lookup, so entries are requested from index 1. A null entry still counts as
        // spawned but adds no enemy, which means the victory check can still be met.
        if (_spawnEnemyTimer1 == 0)
        {
            _spawnEnemyTimer1 = _levelData.wave1.interval;

            if (_spawned1 < _levelData.wave1.EnemyAmount)
            {
                _spawned1++;

                var enemyData = _levelData.wave1.GetEnemyData(_spawned1);
                if (enemyData != null)
                {
                    var data = EnemyAssistant.share.GetEnemyData(enemyData.enemyId);
                    var way = _map.ways[enemyData.wayIndex];
                    var go = Instantiate(data.prefab, way.SpawnPoint.position, way.SpawnPoint.rotation);
                    go.transform.SetParent(_enemyRoot.transform);
                    var enemy = go.GetComponent<Enemy>();
                    enemy.SetEnemyData(enemyData, _map.ways[enemyData.wayIndex]);
                    spawnedEnemies.Add(enemy);
                }
            }
        }

        // The second wave works the same way as the first, on its own interval.
        if (_spawnEnemyTimer2 == 0)
        {
            _spawnEnemyTimer2 = _levelData.wave2.interval;

            if (_spawned2 < _levelData.wave2.EnemyAmount)
            {
                _spawned2++;

                var enemyData = _levelData.wave2.GetEnemyData(_spawned2);
                if (enemyData != null)
                {
                    var data = EnemyAssistant.share.GetEnemyData(enemyData.enemyId);
                    var way = _map.ways[enemyData.wayIndex];
                    var go = Instantiate(data.prefab, way.SpawnPoint.position, way.SpawnPoint.rotation);
                    go.transform.SetParent(_enemyRoot.transform);
                    var enemy = go.GetComponent<Enemy>();
                    enemy.SetEnemyData(enemyData, _map.ways[enemyData.wayIndex]);
                    spawnedEnemies.Add(enemy);
                }
            }
        }
    }

    #endregion

    public void StartGame()
    {
        _endKey.SetActive(true);
        // Update does nothing until the coroutine has loaded _levelData and waited a further 1.2
        // s.
        StartCoroutine(DoStartGameRoutine());
    }

    IEnumerator DoStartGameRoutine()
    {
        yield return new WaitForSeconds(.1f);
        UIController.share.StartLevel();

        _levelData = Level.GetLevelData(Level.CurrentLevel);

        if (_levelData.isBoss)
        {
            SoundManager.share.PlaySound("BossWarning");
        }

        TrackingManager.GetInstance().StartLevel(Level.CurrentLevel);

        yield return new WaitForSeconds(1.2f);

        _startGame = true;
        StartEvent();
    }

    public void BuyTurret()
    {
        // Buying is refused when coins are short, or on levels 3 and below before the level has
        // started.
        if (Level.BuyTurretCosts > ItemManager.Coins || (!_startGame && Level.CurrentLevel <= 3))
        {
            return;
        }

        // The event fires even if no free plate is found. Coins are deducted only when a turret is
        // actually placed.
        BuyTurretEvent?.Invoke();
        CreateTurret();
    }

    void CreateTurret()
    {
        var unlocked = new List<TurretType>();
        // Only the first four TurretType values are considered. The type is drawn at random from
        // the unlocked ones before a plate is searched for.
        for (var i = 0; i < 4; i++)
        {
            var t = (TurretType) i;
            if (ItemManager.selectedTurrets[t].Unlocked)
            {
                unlocked.Add(t);
            }
        }

        var type = Utils.GetRandom(unlocked);

        // Takes the first empty, unlocked plate in platesContainer; slots are never used for
        // buying.
        foreach (var p in _map.platesContainer.plates)
        {
            if (p.Target == null && !p.IsLocked)
            {
                ItemManager.Coins -= Level.BuyTurretCosts;
                CreateTurretOnPlate(p, type, ItemManager.Builder.Lv);
                return;
            }
        }
    }

    public void CreateTurretOnPlate(TurretPlate plate, TurretType t, int lv)
    {
        // An occupied or locked plate is left unchanged.
        if (plate.Target || plate.IsLocked)
        {
            return;
        }

        var item = ItemManager.selectedTurrets[t];
        var go = Instantiate(item.prefab);
        go.transform.localScale = Vector3.one;
        go.transform.SetParent(plate.transform);
        go.transform.localPosition = Vector3.zero;
        plate.Target = go.GetComponent<Turret>();
        plate.Target.InitWithItem(item);
        plate.Target.Lv = lv;
    }

    void CheckTurret()
    {
        var plates = GetAllTowerPlates();
        foreach (var plate in plates)
        {
            // Each frame, turrets below the builder level are raised to it; higher levels are
            // never lowered.
            if (plate.Target != null && plate.Target.Lv < ItemManager.Builder.Lv)
            {
                plate.Target.Lv = ItemManager.Builder.Lv;
            }
        }
    }

    public List<TurretPlate> GetAllTowerPlates()
    {
        // Returns a new list each call, with plates first and then slots, so callers may modify
        // it.
        var plates = new List<TurretPlate>();

        foreach (var p in _map.platesContainer.plates)
        {
            plates.Add(p);
        }

        foreach (var p in _map.slotsContainer.plates)
        {
            plates.Add(p);
        }

        return plates;
    }

    public void ResetStage()
    {
        // Clears spawn progress and destroys all tracked enemies. _levelData is kept until the
        // next StartGame.
        _startGame = false;
        _spawned1 = 0;
        _spawned2 = 0;
        _spawnEnemyTimer1 = 0;
        _spawnEnemyTimer2 = 0;
        
        foreach (var enemy in spawnedEnemies)
        {
            Destroy(enemy.gameObject);
        }

        spawnedEnemies.Clear();
    }

    /// <summary>
    /// 开始自动合成计时
    /// </summary>
    public void StartAutoMerge()
    {
        // AutoMerge reads this end time through TimeManager.RemainingTime.
        TimeManager.EndTime["AutoMerge"] = DateTime.Now.AddSeconds(TimeManager.inst.autoMergeDuration);
    }

    void AutoMerge()
    {
        if (TimeManager.RemainingTime("AutoMerge") <= 0)
        {
            return;
        }

        // While active, merging is tried once per second of game time. Each try performs at most
        // one merge, because of the break below.
        _autoMergeTimer = Mathf.MoveTowards(_autoMergeTimer, 0f, Time.deltaTime);
        if (_autoMergeTimer != 0)
        {
            return;
        }

        _autoMergeTimer = 1f;

        // Plates are scanned from last to first, and only a ready turret can be the source.
        for (int i = _map.platesContainer.plates.Length - 1; i >= 0; i--)
        {
            var from = _map.platesContainer.plates[i].Target;
            if (from == null || !from.IsReady) continue;

            Turret to = null;

            // 先从右边底格找，再从左边底格
            foreach (var plate in _map.slotsContainer.plates)
            {
                if (from.Equal(plate.Target) && plate.Target.IsReady)
                {
                    to = plate.Target;
                    break;
                }
            }

            // Falls back to plates with a lower index than the source, so merges between plates
            // move toward index 0.
            if (to == null)
            {
                for (var j = i - 1; j >= 0; j--)
                {
                    var plate = _map.platesContainer.plates[j];
                    if (from.Equal(plate.Target) && plate.Target.IsReady)
                    {
                        to = plate.Target;
                        break;
                    }
                }
            }

            // Both turrets are marked not ready so the next tries skip them during the jump. A
            // turret sitting on a slot stays ready and can keep receiving merges.
            if (from.Equal(to))
            {
                from.IsReady = false;
                if (!to.ParentPlate.IsSlot)
                {
                    to.IsReady = false;
                }

                // The index is copied so the completion callback clears the source plate.
                int index = i;
                // With SetSpeedBased, DOTween reads 0.3 as a speed in units per second rather than
                // a duration.
                from.transform
                    .DOJump(to.transform.position + new Vector3(0f, .2f, 0f), 1f, 1, .3f)
                    .SetSpeedBased(true).SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        // Once the jump completes, the source is destroyed, its plate is emptied,
                        // and the target performs its merge.
                        Destroy(from.gameObject);
                        _map.platesContainer.plates[index].Target = null;
                        to.TowerMerge();
                    });
                break;
            }
        }
    }

    public void NextLevel()
    {
        ResetStage();
        // Stage state is reset before the level number advances.
        Level.CurrentLevel++;
    }

    public void Victory()
    {
        SoundManager.share.PlaySound("Victory");
        TrackingManager.GetInstance().LevelSuccess(Level.CurrentLevel);
        // CurrentLevel is advanced before LevelOver runs, but _levelData still holds the finished
        // level, so the slot unlock and chest refer to that level.
        NextLevel();
        UIController.share.LevelOver(true);
        StartCoroutine(LevelOver());
    }

    public void Defeat()
    {
        SoundManager.share.PlaySound("Defeat");
        TrackingManager.GetInstance().LevelFailed(Level.CurrentLevel);
        _endKey.SetActive(false);
        ResetStage();
        // Steps back one level unless the previous level number is a multiple of 5. For example,
        // level 7 drops to 6, while level 6 and level 1 stay where they are.
        if ((Level.CurrentLevel - 1) % 5 != 0)
        {
            Level.CurrentLevel--;
        }

        UIController.share.LevelOver(false);
        // The restart is invoked by method name after 1 s.
        Invoke("StartGame", 1f);
    }

    IEnumerator LevelOver()
    {
        yield return new WaitForSeconds(1f);

        // 解除锁定
        if (_levelData.unlockNewSlot)
        {
            _map.slotsContainer.plates[_levelData.unlockSlotIndex].IsLocked = false;
        }

        if (_levelData.isBoss)
        {
            yield return new WaitForSeconds(0.1f);

            // The last level gives the Level20 chest; any other boss level gives Boss1.
            DialogManager.share.OpenChest(_levelData.IsLastLevel ? ChestType.Level20 : ChestType.Boss1);
        }

        // Turrets are saved before the next level starts or the scene changes.
        Map.inst.SaveTurrets();
        yield return new WaitForSeconds(0.1f);

        if (_levelData.IsLastLevel)
        {
            // After the last level, the "Loading" scene is loaded instead of restarting the game.
            SceneManager.LoadScene("Loading");
        }
        else
        {
            StartGame();
        }
    }

    public void FightBoss()
    {
        // Advances the level without playing the victory sound, tracking, or rewards, and restarts
        // at once.
        NextLevel();
        StartGame();
    }
}
