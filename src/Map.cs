/*
 * Sets up the battle map. Awake registers the singleton and spawns the UI prefab from Resources.
 * Start creates the GameManager object, rebuilds turrets on battle-zone slots and merge-zone
 * plates from ES3 saves, and schedules an offline-income check. Turrets are saved by plate index
 * whenever the app quits or pauses, which also stamps the offline start time, and on resume the
 * offline income is checked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Map : MonoBehaviour
{
    #region Singleton

    public static Map inst;

    #endregion

    #region Properties

    public TurretContainer platesContainer;
    public TurretContainer slotsContainer;
    public GameObject recyclePlate;
    public Way[] ways;
    
    /// <summary>
    /// KeyBattleZone holds the slotsContainer turrets and KeyMergeZone the platesContainer turrets.
    /// </summary>
    private const string KeyBattleZone = "BattleZone_";
    private const string KeyMergeZone = "MergeZone";

    #endregion

    #region UnityMethods

    void Awake()
    {
        inst = this;
        Instantiate(Resources.Load("UI"), Vector3.zero, Quaternion.identity);
    }

    void Start()
    {
        recyclePlate = GameObject.FindWithTag("RecyclePlate");
        var go = new GameObject("GameManager");
        go.AddComponent<GameManager>();

        TurretPlateSaved[] slotSaves = ES3.Load<TurretPlateSaved[]>(KeyBattleZone, (TurretPlateSaved[])null);

        // 初始化 slot 数据 并加载
        if (slotSaves != null)
        {
            for (int i = 0; i < slotsContainer.plates.Length; i++)
            {
                // Saves map to plates by index. Null entries are empty plates, a shorter save
                // leaves the remaining plates empty, and saved entries beyond the plate count are
                // ignored.
                if (i < slotSaves.Length && slotSaves[i] != null)
                {
                    GameManager.share.CreateTurretOnPlate(slotsContainer.plates[i],
                        slotSaves[i].type, slotSaves[i].lv);
                }
            }
        }

        // 初始化 plate 数据 并加载
        TurretPlateSaved[] plateSaves = ES3.Load<TurretPlateSaved[]>(KeyMergeZone, (TurretPlateSaved[])null);
        if (plateSaves != null)
        {
            for (int j = 0; j < platesContainer.plates.Length; j++)
            {
                if (j < plateSaves.Length && plateSaves[j] != null)
                {
                    GameManager.share.CreateTurretOnPlate(platesContainer.plates[j],
                        plateSaves[j].type, plateSaves[j].lv);
                }
            }
        }

        // Runs after five seconds; CheckIncome returns early if the GameManager has not started by
        // then.
        Invoke("CheckIncome", 5f);
    }

    void Update()
    {
        if (recyclePlate != null)
        {
            // The recycle plate shows only from level 16 on.
            recyclePlate.SetActive(Level.CurrentLevel > 15);
        }
    }

    public void CheckIncome()
    {
        if (GameManager.share == null || !GameManager.share.IsStart)
        {
            return;
        }

        TimeSpan t1 = DateTime.Now - TimeManager.OfflineStart;
        // Minutes since OfflineStart, capped at 480, which is 8 hours.
        double offlineTime = t1.TotalSeconds / 60;
        int maxOffLineTime = 8 * 60;
        offlineTime = offlineTime < maxOffLineTime ? offlineTime : maxOffLineTime;
        if (offlineTime >= 5)
        {
            // At least 5 minutes are needed. Income is (level - 2) * minutes / 10, so level 12
            // after 100 minutes gives 100 coins, and level 2 or below gives none.
            double offlineIncome = (Level.CurrentLevel - 2) * (double)offlineTime / 10;
            if (offlineIncome > 0.0)
            {
                DialogManager.share.ShowOfflineDialog((int)offlineIncome);
            }
        }
    }

    /// <summary>
    /// 保存 slots上 和 plates上 所有停靠的炮台信息
    /// </summary>
    public void SaveTurrets()
    {
        TurretPlateSaved[] slotSave = new TurretPlateSaved[slotsContainer.plates.Length];
        for (int i = 0; i < slotsContainer.plates.Length; i++)
        {
            Turret t = slotsContainer.plates[i].Target;
            // Empty plates stay null so that indexes line up on load.
            if (t != null)
                slotSave[i] = new TurretPlateSaved
                {
                    type = t.GetTurretType(),
                    lv = t.Lv
                };
        }

        ES3.Save<TurretPlateSaved[]>(KeyBattleZone, slotSave);

        TurretPlateSaved[] plateSave = new TurretPlateSaved[platesContainer.plates.Length];
        for (int i = 0; i < platesContainer.plates.Length; i++)
        {
            Turret t = platesContainer.plates[i].Target;
            if (t != null)
                plateSave[i] = new TurretPlateSaved
                {
                    type = t.GetTurretType(),
                    lv = t.Lv
                };
        }

        ES3.Save<TurretPlateSaved[]>(KeyMergeZone, plateSave);
        // Stamped on every save, so offline time counts from the last quit or pause.
        TimeManager.OfflineStart = DateTime.Now;
    }

    void OnApplicationQuit()
    {
        SaveTurrets();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Pausing saves the same way quitting does.
            OnApplicationQuit();
        }
        else
        {
            CheckIncome();
        }
    }

    #endregion

    #region Public Methods

    public List<Turret> GetTurretOnPlates()
    {
        // Covers merge-zone plates only; a missing or destroyed turret tests false and is left
        // out.
        return platesContainer.plates.Where(plate => plate.Target).Select(plate => plate.Target).ToList();
    }

    #endregion
}

[Serializable]
public class TurretPlateSaved
{
    public TurretType type;
    public int lv;
}
