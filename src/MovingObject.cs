/*
 * Moves this GameObject between startPoint and endPoint with per-frame coroutines. Start places
 * the object at startPoint and, unless activateNeeded is set, begins the outward move.
 * ActiveMovement and DesactiveMovement switch between the two coroutines by name. MoveToEnd waits
 * timeToStart, travels toward endPoint and, with returnPosition, comes back after timeToComeBack,
 * restarting itself when activeInfiniteMovement is set. The coroutines share the heading and
 * distance fields. The moves run only while bridgeColliders is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObject : MonoBehaviour
{

    public Transform startPoint;
    public Transform endPoint;
    public float openSpeed = 3, closeSpeed = 3;
    public float timeToRestart = 1.0f;
    public float timeToStart = 3.0f;
    public bool activateNeeded;
    public bool returnPosition;
    public bool activeInfiniteMovement;
    public float timeToComeBack;
    public List<GameObject> bridgeColliders = new List<GameObject>();

    private Vector3 heading;
    float distance;

    // Use this for initialization
    void Start()
    {
        // With bridge colliders present, heading stays the zero vector, so distance is 0.
        if (bridgeColliders.Count == 0)
        {
            heading = endPoint.transform.position - transform.position;
            gameObject.transform.position = startPoint.position;
        }

        distance = heading.magnitude;
        if (!activateNeeded && bridgeColliders.Count == 0)
        {
            // Started by reference, not by name, so StopCoroutine("MoveToEnd") does not stop this
            // instance.
            StartCoroutine(MoveToEnd());
        }
        // The clamp runs after the coroutine starts but before it moves, because MoveToEnd yields
        // on its start delay first.
        if(openSpeed < 0.1f){
            openSpeed = 0.1f;
        }
        if(closeSpeed < 0.1f){
            closeSpeed = 0.1f;
        }

    }

    public void ActiveMovement()
    {
        // Stopping by string only affects coroutines that were started by string.
        StopCoroutine("MoveToStart");
        StartCoroutine("MoveToEnd");
    }

    public void DesactiveMovement()
    {
        StopCoroutine("MoveToEnd");
        StartCoroutine("MoveToStart");
    }
    private IEnumerator MoveToEnd()
    {
        yield return new WaitForSeconds(timeToStart);
        if (bridgeColliders.Count == 0)
        {
            heading = endPoint.transform.position - transform.position;
            distance = heading.magnitude;
            // Each step covers a share of the remaining distance, so the object approaches its
            // target and stops within 0.1 units. For example, at 60 fps and speed 3 it covers 5%
            // of the gap per frame.
            while (distance > 0.1f)
            {
                
                heading = endPoint.transform.position - transform.position;
                distance = heading.magnitude;
                MoveObject(heading, openSpeed);
                // A zero-second wait resumes on the next frame.
                yield return new WaitForSeconds(0);
            }

            if (returnPosition)
            {
                yield return new WaitForSeconds(timeToComeBack);
                heading = startPoint.transform.position - transform.position;
                distance = heading.magnitude;
                while (distance > 0.1f)
                {
                    heading = startPoint.transform.position - transform.position;
                    distance = heading.magnitude;
                    MoveObject(heading, closeSpeed);
                    yield return new WaitForSeconds(0);
                }
                 for (int i = 0; i < bridgeColliders.Count; i++)
                {
                        bridgeColliders[i].SetActive(true);
                }
                if (activeInfiniteMovement)
                {
                    yield return new WaitForSeconds(timeToRestart);
                    // Loops by starting a new coroutine by name, so DesactiveMovement stops it; it
                    // waits timeToStart again before moving.
                    StartCoroutine("MoveToEnd");
                }

            }

        }

    }

    /// <summary>
    /// Unlike MoveToEnd, this has no start delay.
    /// </summary>
    private IEnumerator MoveToStart()
    {
        heading = startPoint.transform.position - transform.position;
        distance = heading.magnitude;
        while (distance > 0.1f)
        {
            heading = startPoint.transform.position - transform.position;
            distance = heading.magnitude;
            MoveObject(heading, closeSpeed);
            yield return new WaitForSeconds(0);
        }
    }
    private void MoveObject(Vector3 heading, float speed)
    {
        // openSpeed moves it to endPoint, closeSpeed back. For example, distance 2 at speed 3
        // gives 6 units per second at that moment. The heading is in world space.
        gameObject.transform.Translate(heading.x * Time.deltaTime * speed, heading.y * Time.deltaTime * speed, heading.z * Time.deltaTime * speed, Space.World);
    }
}
