/*
 * Moves one sheep on each physics step with the first behaviour whose flag is set, in this order:
 * flee the dog when earNear is set, head for a found torch, follow mySheepFriend, stay eating, or
 * take one wander step after a flee. Each branch keeps the animationEat, animationWalk and
 * animationRun flags in step with the Animator through SetAnim. A repeating coroutine raises
 * newDirection every timeSheepChangeWay seconds while keepGoing is clear. Fleeing writes the
 * escape direction into rX and rZ, and the wander step then uses them. Every step ends by pinning
 * the body to its starting height.
 */
using UnityEngine;
using System.Collections;

public class SheepMovement : MonoBehaviour
{
    /// <summary>
    /// The child that turns to face the motion and holds the Rigidbody whose height is pinned;
    /// translation is applied to this object's own transform.
    /// </summary>
    public GameObject sheepBody;
    public GameObject dogBody;
    public DogMovement dogMovement;
    /// <summary>
    /// Flee speed; it is multiplied by modificationVeloticy, which each flee step sets to 20
    /// divided by the distance to the dog.
    /// </summary>
    public float velocity = 15.0f;
    public float vel_rot = 5.0f;
    /// <summary>
    /// Read only in the group flee: while the blended escape vector is shorter than this, the sheep
    /// also steps toward its friend.
    /// </summary>
    public float minDistanceBarking = 5.0f;
    public float maxVel = 3.0f;
    /// <summary>
    /// Seconds between newDirection requests from changeWay; it is read again on each wait.
    /// </summary>
    public float timeSheepChangeWay = 5.0f;
    public bool timeSheepChangeWayRandom = false;
    public bool newDirection = true;
    public bool earNear = false;
    public bool newGroup = false;
    public float walkingVelocity = 1.0f;
    public bool walkingVelocityRandom = false;
    /// <summary>
    /// Stop distance to mySheepFriend, measured from this object's first child; inside it the sheep
    /// switches to eating.
    /// </summary>
    public float distanceBetweenSheeps = 2.0f;
    /// <summary>
    /// Each flee step overwrites this, so a value written by SlowSnow lasts only until the next
    /// step with earNear set.
    /// </summary>
    public float modificationVeloticy = 2.0f;
    public GameObject mySheepFriend;
    public bool lightSheep = false;
    /// <summary>
    /// Stop distance to the torch, measured from the first child; closer than this the sheep eats.
    /// </summary>
    public float distanceToTorch = 5.0f;
    public bool lightFound = false;
    public Transform torch;
    public Animator myAnimator;
    private Vector3 walkDirection = new Vector3(0, 0, 0);
    private float walkAngle = 0.0f;
    /// <summary>
    /// Together with the next two fields, mirrors the Animator state; branches test these so
    /// SetAnim runs only on a change, and the wander branch depends on animationRun still being set
    /// after a flee.
    /// </summary>
    private bool animationEat;
    private bool animationWalk;
    private bool animationRun;
    private float speed = 0.0f;
    private GameManager gameManager;

    //COLLIDER
    public bool colliderMove;
    public bool colliderVel;
    public bool colliderTrans;
    public bool colliderForce;

    #region COMPONENTS
    private Rigidbody sheepRigidbody;
    private float originalYPosition;
    /// <summary>
    /// Current heading on the XZ plane, with rZ; SheepWalking sets both at random in -1..1 and
    /// fleeing replaces them with the escape direction.
    /// </summary>
    public float rX;
    public float rZ;
    #endregion

    #region SAFETY ELEMENTS
    /// TALES ZONE
    private bool animBlocked = false;
    private Vector3 finalDir = Vector3.zero, finalRot;
    /// <summary>
    /// Cool-down in seconds, lowered on each step; the friend branch may switch to eating only
    /// after it runs out, and then sets it back to 2.
    /// </summary>
    private float timeToReact = 2;
    private const float TIME_TO_LOOK_A_NEW_GROUP = 2;
    private bool lookForANewGroup = false;
    private bool waitingForLookANewGroup = false;
    #endregion
    public bool sheepStay = false;
    private bool keepGoing = false;


    void Awake()
    {
        // The scene needs an object tagged GameManager that has this component, or GetComponent is
        // called on null and Awake throws.
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    void Start()
    {
        // The first wait is created here, before the lines below can randomise timeSheepChangeWay,
        // so only later waits use the random value.
        StartCoroutine(changeWay());
        lookForANewGroup = false;
        finalDir = Vector3.zero;
        if (timeSheepChangeWayRandom)
            timeSheepChangeWay = Random.Range(1.0f, 10.0f);
        if (walkingVelocityRandom)
            walkingVelocity = Random.Range(1.0f, 3.0f);
        // Sets the first random heading.
        SheepWalking();

        //COMPONENTS
        sheepRigidbody = sheepBody.GetComponent<Rigidbody>();
        // The height is read once here; each FixedUpdate moves the body back to it.
        originalYPosition = sheepRigidbody.transform.position.y;
    }

    void FixedUpdate()
    {

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so this counts down in seconds.
        timeToReact -= Time.deltaTime;

        #region EXTERNAL INFLUENCE

        /// EAR NEAR
        if (earNear)
        {
            // Fleeing comes before every other behaviour; SheepRunning moves and turns the sheep
            // and sets the Run animation, so here only the flags change.
            SheepRunning();
            if (!animationRun)
            {
                animationEat = false;
                animationWalk = false;
                animationRun = true;
            }
            
        }
        /// TORCH LIGHT NEAR
        else if (lightSheep)
        {
            if (torch != null && lightFound)
            {
                // The distance is taken from the first child, which must exist, not from this
                // object.
                Vector3 eatingDir = torch.transform.position - transform.GetChild(0).transform.position;
                float normDist = eatingDir.magnitude;
                if (normDist > distanceToTorch)
                {
                    if (!animationRun)
                    {
                        animationEat = false;
                        animationWalk = false;
                        animationRun = true;
                        SetAnim("Run");
                    }
                    // Turns the XZ direction into a yaw in degrees, with +Z as 0 and +X as 90; for
                    // example (1, 0, 1) gives 45.
                    float angle = 180 * Mathf.Atan2(eatingDir.x, eatingDir.z) / Mathf.PI;

                    // Girar
                    sheepBody.transform.rotation = Quaternion.Lerp(sheepBody.transform.rotation, Quaternion.Euler(0, angle, 0), Time.deltaTime * vel_rot);

                    // Moverse
                    transform.Translate(eatingDir.normalized * Time.deltaTime * walkingVelocity);

                }
                else
                {
                    if (!animationEat)
                    {
                        animationEat = true;
                        animationWalk = false;
                        animationRun = false;
                        SetAnim("Eat");
                    }
                }
            }
            else
            {
                // Without a found torch the sheep eats where it stands, and SetAnim is called on
                // every step.
                animationEat = true;
                animationWalk = false;
                animationRun = false;
                SetAnim("Eat");
            }

        }
        /// NEW GROUP
        else if (newGroup)
        {
            if (mySheepFriend != null)
            {

                Vector3 friendDir = mySheepFriend.transform.position - transform.GetChild(0).transform.position;
                float normDist = friendDir.magnitude;
                if (normDist > distanceBetweenSheeps)
                {
                    if (!animationWalk)
                    {
                        animationEat = false;
                        animationWalk = true;
                        animationRun = false;
                        SetAnim("Walk");
                    }
                    // The move below is neither normalised nor scaled by time, so each step covers
                    // 1% of the gap times walkingVelocity; a gap of 4 with walkingVelocity 1 moves
                    // 0.04, and the steps shrink as the gap closes.
                    float angle = 180 * Mathf.Atan2(friendDir.x, friendDir.z) / Mathf.PI;

                    // Girar
                    sheepBody.transform.rotation = Quaternion.Lerp(sheepBody.transform.rotation, Quaternion.Euler(0, angle, 0), Time.deltaTime * vel_rot);

                    // Moverse
                    transform.Translate(friendDir * walkingVelocity * 0.01f);

                }
                else
                {

                    // Eating starts only once timeToReact has run out, so walk-to-eat switches
                    // happen at most once every 2 seconds.
                    if (!animationEat && timeToReact <= 0)
					{

                        timeToReact = 2;
                        animationEat = true;
                        animationWalk = false;
                        animationRun = false;
                        SetAnim("Eat");
                    }


                }
            }
        }
        else if (sheepStay)
        {

            // sheepStay yields to the flee, torch and friend behaviours, so it takes effect only
            // when their flags are clear.
            animationEat = true;
            animationWalk = false;
            animationRun = false;
            SetAnim("Eat");
        }

        else if (!animationWalk && animationRun)
        {

            // Entered on the step after a flee ends, while animationRun is still set; it switches
            // the flags to walk, so later steps skip this branch until another flee.
            newDirection = false;
            keepGoing = true;

            // Crear mi ecuación vectorial de la oveja (vector Perro-Oveja)
            Vector3 dir = sheepBody.transform.position - dogBody.transform.position;

            // Sacar el módulo
            float length = dir.magnitude;

            ///////// Comportamientos comportamientos de interacción interrumplibles /////////
            StartCoroutine(KeepRunning(dir.normalized * Time.deltaTime * walkingVelocity));

            animationEat = false;
            animationWalk = true;
            animationRun = false;
            SetAnim("Walk");

            ///////// Comportamientos (básicos) NO interrumplibles /////////
            if (newDirection)
            {
                SheepWalking();
                newDirection = false;
            }

            // rX and rZ still hold the escape direction from the last flee step.
            walkDirection = new Vector3(rX, 0, rZ);
            float angle = 180 * Mathf.Atan2(walkDirection.x, walkDirection.z) / Mathf.PI;

            // Girar
            sheepBody.transform.rotation = Quaternion.Lerp(sheepBody.transform.rotation, Quaternion.Euler(0, angle, 0), Time.deltaTime * vel_rot);

            // Desplazarse
            transform.Translate(walkDirection.normalized * Time.deltaTime * walkingVelocity);
        }
        #endregion

        //BLOCKING
        sheepRigidbody.transform.position = new Vector3(
            sheepRigidbody.transform.position.x,
            originalYPosition,
            sheepRigidbody.transform.position.z);
    }


    /// <summary>
    /// BEHAVIOURS
    /// </summary>
    #region BEHAVIOURS

    IEnumerator KeepRunning(Vector3 _dir)
    {
        // Moves by the same precomputed step, which already includes deltaTime, on each frame for
        // up to 10 seconds or until animationRun is set, then clears keepGoing.
        float currTime = 0;
        while (currTime <= 10 && !animationRun)
        {
            yield return new WaitForSeconds(0);
            transform.Translate(_dir);
            currTime += Time.deltaTime;
        }
        keepGoing = false;
    }

    private void SheepWalking()
    {
        // Each component is drawn on its own in -1..1; only the direction matters, because the
        // wander move normalises it.
        rX = Random.Range(-1.0f, 1.0f);
        rZ = Random.Range(-1.0f, 1.0f);
    }
    IEnumerator changeWay()
    {
        while (true)
        {
            // A new WaitForSeconds is built on each pass, so a changed timeSheepChangeWay, such as
            // the random value from Start, applies from the second wait on.
            yield return new WaitForSeconds(timeSheepChangeWay);
            // No new heading is requested while the wander branch has keepGoing set.
            if (!keepGoing)
            {
                keepGoing = false;
                newDirection = true;
            }
        }
    }

    void SheepRunning()
    {
        // Called on each step while earNear is set, so the Animator bools are rewritten every
        // step.
        SetAnim("Run");
        lookForANewGroup = false;
        if (!newGroup)
        {

            // Crear mi ecuación vectorial de la oveja (vector Perro-Oveja)
            Vector3 dir = sheepBody.transform.position - dogBody.transform.position;

            // Sacar el módulo
            float length = dir.magnitude;
            // For example, a dog 4 units away gives 20 / 4 = 5, and one 10 away gives 2; with
            // velocity 15 that is 75 or 30 units per second along the escape direction.
            modificationVeloticy = ReglaDeTresInversa(length);

            ///////// Comportamientos comportamientos de interacción interrumplibles /////////
            transform.Translate(dir.normalized * Time.deltaTime * velocity * modificationVeloticy);



            float angle = 180 * Mathf.Atan2(dir.x, dir.z) / Mathf.PI;

            // Kept so the wander step after the flee continues along the escape direction.
            rX = dir.x;
            rZ = dir.z;

            // Girar
            sheepBody.transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));

        }
        else // new Group
        {
            Debug.Log(gameObject.name + "SHEEP RUNNING GROUP");

            // Crear mi ecuación vectorial de la oveja (vector Perro-Oveja)
            Vector3 dir = sheepBody.transform.position - dogBody.transform.position;
            Vector3 friendDir = mySheepFriend.transform.position - dogBody.transform.position;
            // Blends the sheep's own escape vector with its friend's: x and z are own/2 + friend,
            // and y is the plain average; own (2,0,0) with friend (4,0,0) gives (5,0,0).
            dir = new Vector3((dir.x + (friendDir.x * 2)) / 2, (dir.y + (friendDir.y)) / 2, (dir.z + (friendDir.z * 2)) / 2);

            // Sacar el módulo
            float length = dir.magnitude;
            // Uses the blended length, so the example above gives 20 / 5 = 4.
            modificationVeloticy = ReglaDeTresInversa(length);

            rX = dir.x;
            rZ = dir.z;

            // Comportamiento de huida
            transform.Translate(dir.normalized * Time.deltaTime * velocity * modificationVeloticy);

            Vector3 sheepSheepDir = mySheepFriend.transform.position - transform.GetChild(0).transform.position;
            float normDist = sheepSheepDir.magnitude;
            // Only while the blended dog distance is short and the friend is out of range does the
            // sheep also close in on it, and the heading turns toward the friend.
            if (normDist > distanceBetweenSheeps && length < minDistanceBarking)
            {

                rX = sheepSheepDir.x;
                rZ = sheepSheepDir.z;
                transform.Translate(sheepSheepDir.normalized * Time.deltaTime * walkingVelocity);
            }

            // The body faces the friend's escape direction, not its own.
            float angle1 = 180 * Mathf.Atan2(friendDir.x, friendDir.z) / Mathf.PI;

            // Girar
            sheepBody.transform.localRotation = Quaternion.Euler(new Vector3(0, angle1, 0));




        }
    }

    /// <summary>
    /// Inverse proportion 20 / distance; a distance of zero gives an infinite factor under float
    /// division.
    /// </summary>
    private float ReglaDeTresInversa(float _dist)
    {
        return 20 / _dist;
    }

    /// <summary>
    /// Clearing all three first leaves exactly one of Eat, Walk and Run true; _anim must be one of
    /// these Animator parameter names.
    /// </summary>
    void SetAnim(string _anim)
    {
        myAnimator.SetBool("Eat", false);
        myAnimator.SetBool("Walk", false);
        myAnimator.SetBool("Run", false);

        myAnimator.SetBool(_anim, true);
    }

    Vector3 MediaDir(Vector3 _newDir)
    {

        return new Vector3((finalDir.x + _newDir.x) / 2, (finalDir.y + _newDir.y) / 2, (finalDir.z + _newDir.z) / 2);
    }

    #endregion

    #region READ AND GIVE FUNCTIONS
    IEnumerator LookForANewGroup()
    {
        while (true)
        {
            waitingForLookANewGroup = true;
            yield return new WaitForSeconds(0.5f);
            lookForANewGroup = true;
            waitingForLookANewGroup = false;
        }
    }
    #endregion
}
