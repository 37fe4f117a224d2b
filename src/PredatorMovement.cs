/*
 * Every frame, scans all objects tagged SheepIA, picks the nearest by straight-line distance, and
 * moves toward it by at most velocity × deltaTime, so it never overshoots.
 */
using UnityEngine;

/// <summary>
/// Moves the predator towards the nearest sheep at velocity units per second.
/// </summary>
public class PredatorMovement : MonoBehaviour
{
    public float velocity = 2.0f;

    void Update()
    {
        GameObject nearestSheep = null;
        float nearestDistance = float.MaxValue;

        foreach (GameObject sheep in GameObject.FindGameObjectsWithTag("SheepIA"))
        {
            float distance = Vector3.Distance(transform.position, sheep.transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestSheep = sheep;
            }
        }

        // With no tagged object it stays still; on a tie the first one found wins, because only a
        // strictly smaller distance replaces it.
        if (nearestSheep != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, nearestSheep.transform.position, velocity * Time.deltaTime);
        }
    }
}
