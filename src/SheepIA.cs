/*
 * Moves a sheep's Rigidbody each physics step according to a set of flags: follow a torch
 * (`lightSheep`), wind down after a scare, wander alone, flee the dog, or stop. Trigger callbacks
 * keep `sheepsInFlock`, `seeTheDog` and `hearTheDogBarking` current. Collisions with Valla and
 * Obstacle objects set `obstacleFound` and `isTrunk`. Heard barking lapses through a restartable
 * coroutine, which sets `countToNormal` so FixedUpdate runs a timed wind-down ending in Stop.
 * `rX`/`rZ` is the shared heading used by every moving mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SheepIA : MonoBehaviour
{
    public Rigidbody sheepBody;
    #region interaction
    public bool hasGroup;
    public bool scared;
    public bool obstacleFound;
    public GameObject dog_go;
    #endregion
    #region flock
    public int idFlock;
    public List<SheepIA> sheepsInFlock;
    #endregion
    #region Animation
    public string currentAnimation;
    #endregion
    #region Alone
    public bool actingAlone;
    public string stateAlone;
    public float rX, rZ;
    #endregion
    public Animator animator;
    #region parameters
    public float speed;
    public float WalkSpeed;
    #endregion
    #region time_to_normal

    /// <summary>
    /// The wind-down lasts 4 s: the first 2 s at twice the last flee speed, the last 2 s at
    /// WalkSpeed.
    /// </summary>
    const float TIME_TO_NORMAL = 4f;
    float currentTimeToNormal;
    public bool countToNormal;
    #endregion
    #region time_to_change_action

    /// <summary>
    /// Interval between wander decisions, and the pause in ObstacleFound.
    /// </summary>
    const float TIME_TO_CHANGE_ACTION = 10f;
    float currentTimeToChangeAction;

    public float CurrentTimeToChangeAction
    {
        get
        {
            return currentTimeToChangeAction;
        }

        set
        {
            currentTimeToChangeAction = value;
        }
    }
    #endregion
    bool animationObstacle;
    /// <summary>
    /// Distance factor `7 / distance`, doubled while barking is heard. It persists between steps,
    /// so the wind-down reuses the last flee value.
    /// </summary>
    float modificationVeloticy;
    BoxCollider bCollider;
    /// <summary>
    /// Last value returned by GetSpeed, used to decide whether the animation speed rises at once or
    /// eases down.
    /// </summary>
    float currSpeedAnim;
    public bool seeTheDog, hearTheDogBarking, isTrunk;

    public Transform torch;
    public bool lightFound;
    public bool lightSheep;

    public GameObject[] sheepModels_prefab;
    public Transform sheepModelParent;

    void Awake()
    {
        sheepBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        dog_go = GameObject.FindGameObjectWithTag("Dog");
        bCollider = GetComponent<BoxCollider>();
        idFlock = -1;
    }

    void Start()
    {
        // Random.Range with ints excludes the maximum, so this picks index 0, 1 or 2; the prefab
        // array needs at least three entries.
        int _randomModel = Random.Range(0, 3);
        GameObject _modelo = Instantiate(sheepModels_prefab[_randomModel > 2 ? 2 : _randomModel], sheepModelParent, false);
        // Replaces the Animator found in Awake, so all later parameter writes go to the spawned
        // model.
        animator = _modelo.GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        if (lightSheep)
        {
            if (lightFound && torch != null)
            {
                Vector3 _torchDir = torch.position - transform.position;
                float _currDistance = _torchDir.magnitude;
                // Within 2.6 units of the torch only the Walk flag changes. Farther away, the
                // unnormalized direction makes speed grow with distance.
                if (_currDistance >= 2.6f)
                {
                    animator.SetBool("Walk", true);
                    rX = _torchDir.x;
                    rZ = _torchDir.z;

                    Vector3 _tempDir = new Vector3(rX, 0, rZ);
                    sheepBody.velocity = _tempDir * Time.fixedDeltaTime * WalkSpeed;

                    sheepBody.isKinematic = false;
                    // Converts the heading to a yaw in degrees, with +Z as 0; for example, rX = 1
                    // and rZ = 0 gives 90°.
                    float angle = 180 * Mathf.Atan2(rX, rZ) / Mathf.PI;
                    sheepBody.transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
                }
                else
                {
                    animator.SetBool("Walk", false);
                }
            }
        }
        else
        {
            // Hearing barking again drops back to the flee branch, which resets the timer.
            if (countToNormal && hearTheDogBarking == false)
            {
                currentTimeToNormal += Time.fixedDeltaTime;
                animator.SetBool("Walk", true);
                if (currentTimeToNormal >= TIME_TO_NORMAL / 2f)
                {
                    Vector3 _tempDir = new Vector3(rX, 0, rZ);
                    sheepBody.velocity = _tempDir.normalized * Time.fixedDeltaTime * WalkSpeed;
                }
                else
                {
                    Vector3 _tempDir = new Vector3(rX, 0, rZ);
                    sheepBody.velocity = _tempDir.normalized * Time.fixedDeltaTime * speed * modificationVeloticy * 2.0f;
                }

                animator.SetFloat("speed", GetSpeed());

                // Resetting the wander timer makes ActAlone wait a full 10 s before its next
                // choice.
                if (currentTimeToNormal >= TIME_TO_NORMAL)
                {
                    countToNormal = false;
                    currentTimeToChangeAction = 0;
                    Stop();
                }
            }
            else
            {
                currentTimeToNormal = 0;
                if (actingAlone && obstacleFound == false)
                {
                    ActAlone();
                }
                else
                {
                    if (scared == true || hearTheDogBarking)
                    {
                        animator.SetBool("Walk", true);
                        Vector3 _temp;

                        // The group heading is used only when both components are nonzero.
                        // Otherwise the sheep runs straight away from the dog, and the heading is
                        // stored so the wind-down keeps that direction.
                        if (hasGroup && rX != 0 && rZ != 0) // it has group
                        {
                            _temp = new Vector3(rX, 0, rZ);
                        }
                        else
                        {
                            _temp = sheepBody.transform.position - dog_go.transform.position; // it hasn't group
                            rX = _temp.x;
                            rZ = _temp.z;
                        }

                        float _distDog = (sheepBody.transform.position - dog_go.transform.position).magnitude;
                        modificationVeloticy = ReglaDeTresInversa(_distDog);

                        if (hearTheDogBarking)
                        {
                            modificationVeloticy *= 2;
                        }

                        Vector3 _tempDir = new Vector3(rX, 0, rZ);
                        // Without a group, the unnormalized vector has length equal to the dog
                        // distance, so it cancels `7 / distance`. For example, at distance 3.5 the
                        // factor is 2, and 3.5 × 2 = 7 at any distance, or 14 while barking is
                        // heard.
                        sheepBody.velocity = _tempDir * Time.fixedDeltaTime * speed * modificationVeloticy;
                        float angle = 180 * Mathf.Atan2(rX, rZ) / Mathf.PI;
                        sheepBody.transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
                    }
                    else if (obstacleFound == true || hasGroup == true || isTrunk == true)
                    {
                        // A sheep that is not scared stays stopped while it is blocked, grouped or
                        // against a trunk.
                        Stop();
                    }
                }
            }
        }

        animator.SetFloat("speed", GetSpeed());
    }

    public void DoStopHearDogBarking()
    {
        // The string forms let StopCoroutine find and stop the instance that was started by name.
        StopCoroutine("StopHearDogBarking");
        StartCoroutine("StopHearDogBarking");
    }

    IEnumerator StopHearDogBarking()
    {
        // Barking counts as heard for 0.5s after the last call, as each call restarts the timer.
        yield return new WaitForSeconds(0.5f);

        hearTheDogBarking = false;
        // Once barking lapses, FixedUpdate starts the wind-down.
        countToNormal = true;
    }

    float GetSpeed()
    {
        float _speedValue;

        // Maps body speed onto 0..1. For example, 2.5 gives 0, 2.6 gives about 0.32, and anything
        // above about 2.81 clamps to 1.
        float valueCalculate = Mathf.Clamp(0.03236246f * (sheepBody.velocity.magnitude - 2.5f) * 100, 0, 1);

        // The animation speed rises immediately but falls by lerping from the Animator's current
        // value, so slowing looks gradual.
        if (valueCalculate > currSpeedAnim)
        {
            _speedValue = valueCalculate;
            currSpeedAnim = _speedValue;
        }
        else
        {
            _speedValue = Mathf.Lerp(animator.GetFloat("speed"), valueCalculate, Time.deltaTime);
            currSpeedAnim = _speedValue;
        }
        return _speedValue;
    }

    float ReglaDeTresInversa(float _dist) //Llega a modificar la velocidad respecto a la distancia con el perro
    {
        // For example, distance 3.5 gives 2, and distance 14 gives 0.5.
        return 7.0f / _dist;
    }

    private void OnCollisionEnter(Collision _col)
    {
        if (_col.gameObject.tag == "Valla")
        {
            // A fence blocks the sheep only while it is wandering or winding down and not already
            // blocked. Blocking clears those modes and freezes the body, unless it is against a
            // trunk.
            if ((obstacleFound == false && actingAlone == true) || (obstacleFound == false && countToNormal == true))
            {
                obstacleFound = true;
                countToNormal = false;
                actingAlone = false;
                scared = false;
                if (!isTrunk)
                    sheepBody.isKinematic = true;
            }
        }
        else if (_col.gameObject.tag == "Obstacle")
        {
            // Stays set until OnCollisionExit with an Obstacle; Stop uses it to keep the body
            // non-kinematic.
            isTrunk = true;
        }
    }

    private void OnCollisionStay(Collision _col)
    {
        if (_col.gameObject.tag == "Valla")
        {
            // On continued contact, winding down alone is enough to block the sheep, and the body
            // is frozen without checking `isTrunk`.
            if ((obstacleFound == false && actingAlone == true) || countToNormal == true)
            {
                obstacleFound = true;
                actingAlone = false;
                countToNormal = false;
                sheepBody.isKinematic = true;
            }
        }
        else if (_col.gameObject.tag == "Obstacle")
        {
            isTrunk = true;
        }
    }

    /// <summary>
    /// The sheep's trigger: other sheep whose body is inside are its flock neighbours, and the dog
    /// inside is seen, and heard while it barks.
    /// </summary>
    private void OnTriggerEnter(Collider _other)
    {
        // Trigger colliders are ignored, so only another sheep's body joins the flock. The
        // Contains check prevents duplicate entries.
        SheepIA _sheep = _other.isTrigger ? null : _other.GetComponent<SheepIA>();
        if (_sheep != null && _sheep != this && !sheepsInFlock.Contains(_sheep))
        {
            sheepsInFlock.Add(_sheep);
        }
        else if (_other.tag == "Dog")
        {
            seeTheDog = true;
        }
    }

    private void OnTriggerStay(Collider _other)
    {
        // Each frame the barking dog is inside restarts the 0.5 s hearing timer.
        if (_other.tag == "Dog" && GameManager.Instance.barking)
        {
            hearTheDogBarking = true;
            DoStopHearDogBarking();
        }
    }

    private void OnTriggerExit(Collider _other)
    {
        SheepIA _sheep = _other.isTrigger ? null : _other.GetComponent<SheepIA>();
        if (_sheep != null)
        {
            sheepsInFlock.Remove(_sheep);
        }
        else if (_other.tag == "Dog")
        {
            seeTheDog = false;
        }
    }

    private void OnCollisionExit(Collision _col)
    {
        if (_col.gameObject.tag == "Obstacle")
        {
            isTrunk = false;
        }
    }

    void DecideDirection()
    {
        // Each component is drawn from [-1, 1]; Play normalizes the result, so only the direction
        // matters.
        rX = Random.Range(-1f, 1f);
        rZ = Random.Range(-1f, 1f);
    }

    IEnumerator ObstacleFound()
    {
        Debug.Log(gameObject.name + "OBSTACLE FOUND METHOD");
        Stop();
        animationObstacle = true;
        yield return new WaitForSeconds(TIME_TO_CHANGE_ACTION);
        animationObstacle = false;
        // Shifts the heading before resuming; for example, (0.4, -0.2) becomes (-0.6, -1.2).
        rX--;
        rZ--;
        Play();
    }

    #region ia
    private void ActAlone()
    {
        // The decision timer advances only while the sheep is calm; any other state resets it.
        if (scared == false && hasGroup == false && obstacleFound == false)
        {
            currentTimeToChangeAction += Time.fixedDeltaTime;
            if (currentTimeToChangeAction >= TIME_TO_CHANGE_ACTION)
            {
                // This is a roughly even choice between walking on a new random heading and
                // grazing in place.
                float _resultPercent = Random.Range(0f, 100f);
                if (_resultPercent >= 50)
                {
                    stateAlone = "Walk";
                }
                else
                {
                    stateAlone = "Eat";
                }

                if (stateAlone == "Walk")
                {
                    DecideDirection();
                }

                currentTimeToChangeAction = 0;
            }

            if (stateAlone == "Walk")
            {
                // Runs every step while walking, reapplying velocity and turning a little further
                // toward the heading.
                Play();
            }
            else if (stateAlone == "Eat")
            {
                Stop();
            }
        }
        else
        {
            currentTimeToChangeAction = 0;
        }
    }

    public void SetCurrentAnimation(string _anim)
    {
    }

    public void Play()
    {
        // A zero heading would normalize to zero velocity, so a random one is chosen instead.
        if (rX == 0 && rZ == 0)
        {
            DecideDirection();
        }

        animator.SetBool("Walk", true);
        sheepBody.isKinematic = false;

        Vector3 _dir = new Vector3(rX, 0, rZ);

        sheepBody.velocity = _dir.normalized * Time.fixedDeltaTime * WalkSpeed;

        float angle = 180 * Mathf.Atan2(rX, rZ) / Mathf.PI;
        // Lerping by Time.deltaTime turns only a fraction of the way each step, so the sheep
        // rotates gradually over many steps.
        sheepBody.transform.rotation = Quaternion.Lerp(sheepBody.transform.rotation, Quaternion.Euler(0f, angle, 0f), Time.deltaTime);

    }

    public void Stop()
    {
        animator.SetBool("Walk", false);
        // Randomly picks whether the idle pose breathes.
        float _resultPercent = Random.Range(0f, 100f);
        if (_resultPercent >= 50)
        {
            animator.SetBool("Breath", false);
        }
        else
        {
            animator.SetBool("Breath", true);
        }
        sheepBody.velocity = Vector3.zero;
        // A stopped sheep is frozen in place unless it is touching an Obstacle, where it stays
        // physical.
        sheepBody.isKinematic = !isTrunk;
    }

    #endregion
}
