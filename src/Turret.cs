/*
 * Runs one turret on the board. On an unlocked slot it fires at the first spawned enemy in range,
 * at its item's rate, with damage scaled by level and crits. When dragged it tells plates as it
 * passes over them; on release it is recycled, moved to an empty plate, merged into an equal ready
 * turret, or sent back. InitWithItem must run first, since every property read goes through its
 * item.
 */
using UnityEngine;
using UnityEngine.UI;

public class Turret : MonoBehaviour
{
    public Text lvText;

    private TurretItem _item;
    private int _lv = 1;
    private float _shootTimer;
    private bool _dragging;
    private TurretPlate _overPlate;

    public TurretType Type { get; private set; }

    public int Lv
    {
        get { return _lv; }
        // Also refreshes the label when one is assigned; a merge raises it by one.
        set
        {
            _lv = value;
            if (lvText != null)
            {
                lvText.text = "Lv." + _lv;
            }
        }
    }

    /// <summary>
    /// False while the turret jumps to a merge.
    /// </summary>
    public bool IsReady { get; set; }

    public TurretPlate ParentPlate => transform.parent != null ? transform.parent.GetComponent<TurretPlate>() : null;

    public float DetectRange => _item.Property[TurretPropertyType.ShootDistance];

    public void InitWithItem(TurretItem item)
    {
        _item = item;
        Type = item.type;
        IsReady = true;
    }

    public TurretType GetTurretType()
    {
        return Type;
    }

    /// <summary>
    /// Another turret of the same type and level, which this one can merge with.
    /// </summary>
    public bool Equal(Turret other)
    {
        return other != null && other != this && other.Type == Type && other.Lv == Lv;
    }

    public void TowerMerge()
    {
        Lv++;
        IsReady = true;
    }

    void Update()
    {
        // Only a turret on an unlocked slot fights.
        var plate = ParentPlate;
        if (_dragging || plate == null || !plate.IsSlot || plate.IsLocked || !GameManager.share.IsStart)
        {
            return;
        }

        _shootTimer = Mathf.MoveTowards(_shootTimer, 0, Time.deltaTime);
        if (_shootTimer > 0)
        {
            return;
        }

        // Takes the first enemy in list order within range, not the nearest; null entries are
        // skipped.
        var enemy = GameManager.share.spawnedEnemies.Find(e =>
            e != null && Vector3.Distance(e.transform.position, transform.position) <= DetectRange);
        if (enemy == null)
        {
            return;
        }

        // The reload time is the inverse of shots per second: a ShootSpeed of 2 gives 0.5 s. The
        // timer is set only when an enemy is found, so an idle turret fires at once.
        _shootTimer = 1f / _item.Property[TurretPropertyType.ShootSpeed];
        Shoot(enemy);
    }

    void Shoot(Enemy enemy)
    {
        // For example, 10 damage at Lv 3 with a multiple of 2 gives 60, and a crit with CritDamage
        // 50 adds half, giving 90.
        double damage = _item.Property[TurretPropertyType.Damage] * Lv * GameManager.share.DamageMultiple;
        // CritRate is a percentage: 25 means a quarter of shots.
        var isCrit = Random.Range(0f, 100f) < _item.Property[TurretPropertyType.CritRate];
        if (isCrit)
        {
            damage *= 1 + _item.Property[TurretPropertyType.CritDamage] / 100;
        }

        if (SaveData.ShowDamage)
        {
            DamageTextPool.share.GetText().ShowDamage(enemy.transform, damage, isCrit, Type);
        }

        enemy.TakeDamage(damage);
    }

    #region 拖拽

    void OnMouseDown()
    {
        // A turret jumping to a merge ignores the press.
        _dragging = IsReady;
    }

    void OnMouseDrag()
    {
        if (!_dragging)
        {
            return;
        }

        var pos = PointerPosition();
        transform.position = pos;
        var plate = FindPlate(pos);
        // Plates hear only changes: the old one gets DragOut before the new one gets DragIn.
        if (plate != _overPlate)
        {
            if (_overPlate != null)
            {
                _overPlate.OnTurretDragOut(this);
            }

            _overPlate = plate;
            if (plate != null)
            {
                plate.OnTurretDragIn(this);
            }
        }
    }

    void OnMouseUp()
    {
        if (!_dragging)
        {
            return;
        }

        _dragging = false;
        if (_overPlate != null)
        {
            _overPlate.OnTurretDragOut(this);
            _overPlate = null;
        }

        var pos = PointerPosition();
        var from = ParentPlate;
        var recycle = Map.inst.recyclePlate;
        // Dropping within half a unit of an active recycle plate removes the turret and empties
        // its plate.
        if (recycle != null && recycle.activeInHierarchy && IsNear(recycle.transform.position, pos))
        {
            from.Target = null;
            Destroy(gameObject);
            return;
        }

        var to = FindPlate(pos);
        // Locked plates and the starting plate are never targets.
        if (to != null && to != from && !to.IsLocked)
        {
            if (to.Target == null)
            {
                from.Target = null;
                transform.SetParent(to.transform);
                to.Target = this;
                transform.localPosition = Vector3.zero;
                return;
            }

            // Merging needs the same type and level and a ready target; the dragged turret is
            // destroyed and the target gains a level.
            if (Equal(to.Target) && to.Target.IsReady)
            {
                from.Target = null;
                Destroy(gameObject);
                to.Target.TowerMerge();
                return;
            }
        }

        // Anything else sends it back.
        transform.localPosition = Vector3.zero;
    }

    Vector3 PointerPosition()
    {
        var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = transform.position.z;
        return pos;
    }

    static TurretPlate FindPlate(Vector3 pos)
    {
        return GameManager.share.GetAllTowerPlates().Find(p => IsNear(p.transform.position, pos));
    }

    static bool IsNear(Vector3 platePos, Vector3 pos)
    {
        // A square test, half a unit on x and y, with z ignored.
        return Mathf.Abs(platePos.x - pos.x) < 0.5f && Mathf.Abs(platePos.y - pos.y) < 0.5f;
    }

    #endregion
}
