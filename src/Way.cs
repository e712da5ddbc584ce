/*
 * Defines an enemy path as an ordered array of ground or sky waypoints whose first point is the
 * spawn point. In the editor, Reset fills the array from the children in order.
 */
using UnityEngine;

public class Way : MonoBehaviour
{
    public enum WayType
    {
        GROUND,
        SKY
    }

    public WayType type;
    public Transform[] wayPoints;

    public Transform SpawnPoint
    {
        get { return wayPoints[0]; }
    }

    private void Reset()
    {
        wayPoints = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            wayPoints[i] = transform.GetChild(i);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for (int i = 1; i < wayPoints.Length; i++)
        {
            // A null point skips only the segments that touch it.
            if (wayPoints[i] != null && wayPoints[i - 1] != null)
                Gizmos.DrawLine(wayPoints[i].position, wayPoints[i - 1].position);
        }
    }
}
