/// <summary>
/// A turret item's property values as they stand at its level: the base value of that level,
/// raised by the extra properties unlocked at or below it.
/// </summary>
public class TurretProperty
{
    private readonly TurretItem _item;

    public TurretProperty(TurretItem item)
    {
        _item = item;
    }

    public float this[TurretPropertyType t]
    {
        get
        {
            var rate = 0f;
            foreach (var p in _item.extraProperties)
            {
                if (p.type == t && p.unlockLv <= _item.Lv)
                {
                    rate += p.value;
                }
            }

            return _item.CurrentBaseProperties[t].value * (1 + rate);
        }
    }
}
