/*
 * Exposes an array of turret plates, filled through its serialized field.
 */
using UnityEngine;

public class TurretContainer : MonoBehaviour
{
    public TurretPlate[] plates;
}
