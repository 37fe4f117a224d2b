/*
 * Wind zone that pushes rigidbodies tagged Dog, Sheep or Predator along (directionX, 0,
 * directionZ), scaled by each type's force. It blows for timeForcing seconds, stops for timeAgain
 * seconds, and repeats. Leaving the zone sets the animal's velocity to zero, whether or not the
 * wind is blowing.
 */
using UnityEngine;
using System.Collections;

public class WindForce : MonoBehaviour {
    public float dogForce = 1.0f;
    public float sheepForce = 1.0f;
    public float predatorForce = 1.0f;
    public float directionX;
    public float directionZ;
    bool activeWind = false;
    float timeAgain = 1.0f;
    float timeForcing = 5.0f;

	void Start()
	{
        StartCoroutine("ActiveWind");
	}

    IEnumerator ActiveWind()
    {
        activeWind = true;
        yield return new WaitForSeconds(timeForcing);
        activeWind = false;
        yield return new WaitForSeconds(timeAgain);
        // Each cycle ends by starting a new coroutine by name rather than looping in this one.
        StartCoroutine("ActiveWind");
    }

    void OnTriggerStay(Collider animal)
    {
        if (activeWind)
        {
            if (animal.tag == "Dog")
            {
                // The force is added on every physics step while the animal is inside, so speed
                // builds up over time; the tagged collider itself needs a Rigidbody.
                animal.GetComponent<Rigidbody>().AddForce(directionX * dogForce, 0, directionZ * dogForce);
            }
            else if (animal.tag == "Sheep")
            {
                animal.GetComponent<Rigidbody>().AddForce(directionX * sheepForce, 0, directionZ * sheepForce);
            }
            else if (animal.tag == "Predator")
            {
                animal.GetComponent<Rigidbody>().AddForce(directionX * predatorForce, 0, directionZ * predatorForce);

            }
        }
    }
    void OnTriggerExit(Collider animal)
    {

        if (animal.tag == "Dog")
        {
            // Zeroing the velocity stops any drift left over from the wind, as well as any other
            // motion, when the animal leaves.
            animal.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
        else if (animal.tag == "Sheep")
        {
            animal.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
        else if (animal.tag == "Predator")
        {
            animal.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

        }
    }
}
