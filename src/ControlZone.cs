using UnityEngine;

/// <summary>
/// Trigger of a control zone. A sheep is the parent of its "SheepIA" collider, and it is counted
/// by that parent's name.
/// </summary>
public class ControlZone : MonoBehaviour
{
    void OnTriggerEnter(Collider sheep)
    {
        if (sheep.tag == "SheepIA")
        {
            GameManager.Instance.SheepArrivesZone(sheep.transform.parent.name);
        }
    }

    void OnTriggerExit(Collider sheep)
    {
        if (sheep.tag == "SheepIA")
        {
            GameManager.Instance.SheepExitsZone(sheep.transform.parent.name);
        }
    }
}
