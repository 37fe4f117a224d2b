/*
 * Slows animals inside this zone by swapping one speed value per animal type. On entry it records
 * that type's speed, if none is recorded yet, and sets the In value. On exit it sets the Out
 * value, or the recorded speed when Out is zero. The tagged collider's parent must carry the
 * movement component. Recorded speeds are kept per type, not per animal.
 */
using UnityEngine;

public class SlowSnow : MonoBehaviour
{
    public float sheepVelOut;
    public float dogVelOut;
    public float predatorVelOut;
    public float sheepVelIn;
    public float dogVelIn;
    public float predatorVelIn;

    private float dogOriginalVel;
    private float sheepOriginalVel;
    private float predatorOriginalVel;

    void OnTriggerEnter(Collider animal)
    {
        if (animal.tag == "Dog")
        {
            // Only the first nonzero speed is kept, so a second dog that enters already slowed
            // does not replace it.
            if(dogOriginalVel == 0)
                dogOriginalVel = animal.transform.parent.GetComponent<DogMovement>().moveSpeed;
            animal.transform.parent.GetComponent<DogMovement>().moveSpeed = dogVelIn;
        }
        else if (animal.tag == "SheepIA")
        {
            if (sheepOriginalVel == 0)
                sheepOriginalVel = animal.transform.parent.GetComponent<SheepMovement>().modificationVeloticy;
            // For sheep this replaces the flee multiplier, which SheepMovement sets again on each
            // flee step from the dog distance.
            animal.transform.parent.GetComponent<SheepMovement>().modificationVeloticy = sheepVelIn;
        }
        else if (animal.tag == "Predator")
        {
            if (predatorOriginalVel == 0)
                predatorOriginalVel = animal.transform.parent.GetComponent<PredatorMovement>().velocity;
            animal.transform.parent.GetComponent<PredatorMovement>().velocity = predatorVelIn;
        }
    }

    void OnTriggerExit(Collider animal)
    {
        if (animal.tag == "Dog")
        {
            // An Out value of 0 means restore the recorded speed; once filled in, it is reused on
            // every later exit.
            if(dogVelOut == 0)
                dogVelOut = dogOriginalVel;
            animal.transform.parent.GetComponent<DogMovement>().moveSpeed = dogVelOut;
        }

        else if (animal.tag == "SheepIA")
        {
            if(sheepVelOut == 0)
                sheepVelOut = sheepOriginalVel;
            animal.transform.parent.GetComponent<SheepMovement>().modificationVeloticy = sheepVelOut;
        }

        else if (animal.tag == "Predator")
        {
            if(predatorVelOut == 0)
                predatorVelOut = predatorOriginalVel;
            animal.transform.parent.GetComponent<PredatorMovement>().velocity = predatorVelOut;
        }

    }
}
