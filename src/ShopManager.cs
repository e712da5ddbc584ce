/*
 * Exposes, through a static instance set on Awake, the store's item lists grouped by store item
 * type.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class ShopManager : SerializedMonoBehaviour
{
    public static ShopManager share;

    public Dictionary<StoreItemType, List<StoreItemData>> storeDatas = new Dictionary<StoreItemType, List<StoreItemData>>();

    private void Awake()
    {
        share = this;
    }
}
