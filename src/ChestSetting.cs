/*
 * Copies its inspector profile into ChestAssistant.profiles under the profile's type, replacing
 * any earlier one, then destroys its own GameObject.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ChestSetting : MonoBehaviour
{
    [HideLabel] public ChestProfile profile;

    void Awake()
    {
        if (!ChestAssistant.profiles.ContainsKey(profile.type))
        {
            ChestAssistant.profiles.Add(profile.type, profile);
        }
        else
        {
            ChestAssistant.profiles[profile.type] = profile;
        }

        Destroy(gameObject);
    }
}
