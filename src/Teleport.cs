/*
 * Moves any object whose tag is in subjectTag to whereToTeleport's x and z, keeping its height. If
 * the destination has its own Teleport, that one is told to ignore arrivals for timeForNewTeleport
 * seconds, so the object is not sent straight back. While newTeleport is set, this teleport
 * ignores arrivals too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Teleport : MonoBehaviour
{
    public Transform whereToTeleport;
    public List<string> subjectTag = new List<string>();
    public bool newTeleport;
    public float distanceUntilFloorPlus = 1.0f;
    public float timeForNewTeleport = 2.0f;
    public Teleport teleport;

    private void Start()
    {
        // whereToTeleport must be assigned; teleport stays null when the destination has no
        // Teleport.
        teleport = whereToTeleport.gameObject.GetComponent<Teleport>();
    }

    private void OnTriggerEnter(Collider theTarget)
    {
        if (!newTeleport)
        {
            for (int i = 0; i < subjectTag.Count; i++)
            {
                if (theTarget.transform.tag == string.Empty+subjectTag[i])
                {
                    if (teleport != null)
                    {
                        // The destination is locked before the object lands inside its trigger, so
                        // that trigger ignores the arrival.
                        teleport.NewTeleportedObject();
                    }
                    // The object is moved once for each entry in subjectTag that matches its tag.
                    theTarget.transform.position = new Vector3(whereToTeleport.position.x, theTarget.transform.position.y, whereToTeleport.position.z);
                }
            }
        }
    }

    private void TeleportTheFlock(SheepIA _sheep)
    {
        for (int i = 0; i < _sheep.sheepsInFlock.Count; i++)
        {
           

            Vector3 dist = new Vector3(_sheep.transform.position.x-_sheep.sheepsInFlock[i].transform.position.x,
                _sheep.transform.position.y - _sheep.sheepsInFlock[i].transform.position.y,
                _sheep.transform.position.z - _sheep.sheepsInFlock[i].transform.position.z);

            _sheep.sheepsInFlock[i].transform.position = new Vector3(whereToTeleport.position.x +dist.x, _sheep.sheepsInFlock[i].transform.position.y, whereToTeleport.position.z +dist.z);
        }
    }

    public void NewTeleportedObject()
    {
        newTeleport = true;
        // Each call starts another timer, so an earlier timer may clear newTeleport before the
        // latest one ends.
        StartCoroutine("NewTeleport");
    }

    IEnumerator NewTeleport()
    {
        yield return new WaitForSeconds(timeForNewTeleport);
        newTeleport = false;
    }
}
