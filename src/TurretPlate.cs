using UnityEngine;

/// <summary>
/// A place on the board that holds one turret: a merge plate, or a slot (TurretSlot) in the battle
/// zone.
/// </summary>
public class TurretPlate : MonoBehaviour
{
    public int id;

    private Turret _target;

    public Turret Target
    {
        get { return _target; }
        set
        {
            _target = value;
            OnTargetChange();
        }
    }

    public bool IsSlot { get; protected set; }

    /// <summary>
    /// The merge area has Location.Lv + 7 places; a merge plate past them is locked.
    /// </summary>
    public virtual bool IsLocked
    {
        get { return id >= ItemManager.Location.Lv + 7; }
        set { }
    }

    public virtual void OnTurretDragIn(Turret t)
    {
    }

    public virtual void OnTurretDragOut(Turret t)
    {
    }

    public virtual void OnTargetChange()
    {
    }
}
