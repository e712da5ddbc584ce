/// <summary>
/// Indexing stores the index on this shared instance and returns it, so read IsLocked or IsNew
/// right after indexing with the same index.
/// </summary>
public class TurretSlotSaved
{
    private int _index;

    public TurretSlotSaved this[int idx]
    {
        get
        {
            _index = idx;
            return this;
        }
    }

    public bool IsLocked
    {
        // An unsaved slot reads as new, and as locked from 1 to 7, as TurretSlot reads it.
        get { return ES3.Load<bool>("Slot_IsLocked_" + _index, _index > 0 && _index <= 7); }
        set { ES3.Save<bool>("Slot_IsLocked_" + _index, value); }
    }
    
    public bool IsNew
    {
        get { return ES3.Load<bool>("Slot_IsNew_" + _index, true); }
        set { ES3.Save<bool>("Slot_IsNew_" + _index, value); }
    }
}
