/*
 * When a collider tagged Torch enters, hands its transform to the linked SheepIA and marks the
 * light as found.
 */
using UnityEngine;

public class SheepTorch : MonoBehaviour {

    public SheepIA sheep;

    void OnTriggerEnter(Collider theObject)
    {
        if (theObject.tag == "Torch") {

            sheep.torch = theObject.transform;
            sheep.lightFound = true;
        }
    }

}
