/*
 * A slot turrets can be placed on, with its lock state and new-slot flag saved by ES3 under keys
 * built from its sibling index. Locked slots ignore drag previews, unlocking fires
 * UnlockSlotEvent, and filling the slot clears the new flag.
 */
using System;
using UnityEngine;

public class TurretSlot : TurretPlate
{
    public Transform detectCircle;
    public GameObject lockedTag;
    public GameObject arrow;

    public override bool IsLocked
    {
        // Unsaved slots 1 to 7 start locked; slot 0 and slots from 8 on start open.
        get { return ES3.Load<bool>("Slot_IsLocked_" + id, id>0 && id<=7); }
        set
        {
            // Fires only on a change from locked to unlocked, before the new state is saved;
            // CheckStatus must be called to refresh the tag and arrow.
            if (!value && IsLocked)
            {
                UnlockSlotEvent?.Invoke(this);
            }
            ES3.Save<bool>("Slot_IsLocked_" + id, value);
        }
    }

    public bool IsNew
    {
        get { return ES3.Load<bool>("Slot_IsNew_" + id, true); }
        set{ES3.Save<bool>("Slot_IsNew_" + id, value);}
    }

    void Start()
    {
        // The id, and so the saved keys, follow the slot's position among its siblings.
        id = transform.GetSiblingIndex();
        detectCircle.gameObject.SetActive(false);
        IsSlot = true;
        CheckStatus();
    }

    public void CheckStatus()
    {
        if (lockedTag != null)
        {
            lockedTag.SetActive(IsLocked);
        }

        if (arrow != null)
        {
            arrow.SetActive(!IsLocked && IsNew);
        }
    }

    public override void OnTurretDragIn(Turret t)
    {
        if (IsLocked)
        {
            return;
        }
        
        detectCircle.gameObject.SetActive(true);
        detectCircle.localScale = new Vector3(t.DetectRange, detectCircle.localScale.y, t.DetectRange);
    }

    public override void OnTurretDragOut(Turret t)
    {
        detectCircle.gameObject.SetActive(false);
    }
    
    public override void OnTargetChange()
    {
        if (Target)
        {
            IsNew = false;

            if (arrow != null)
            {
                arrow.SetActive(false);
            }
        }
    }

    public static Action<TurretSlot> UnlockSlotEvent = (a) => {};
}
