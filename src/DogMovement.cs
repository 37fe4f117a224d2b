using UnityEngine;

/// <summary>
/// The player's dog. It moves the Rigidbody of its "Dog" body with the arrow keys on the ground
/// plane. When told to stop it slides to a halt, shorter the more obedient the dog, and sits.
/// </summary>
public class DogMovement : MonoBehaviour
{
    public float moveSpeed = 5.0f;
    public float inertia = 8.0f;
    public bool dogStops;
    public bool inertiaYet;
    public Animator myAnimator;

    private Rigidbody dogRigidbody;
    private int skillSpeed;
    private int skillObey;

    void Start()
    {
        dogRigidbody = GetComponentInChildren<Rigidbody>();

        int dogSelected = PlayerPrefs.GetInt("DogSelected");
        skillSpeed = PlayerPrefs.GetInt("Dog" + dogSelected + "_Skill_Speed");
        skillObey = PlayerPrefs.GetInt("Dog" + dogSelected + "_Skill_Obey");
    }

    void FixedUpdate()
    {
        if (dogStops)
        {
            if (!inertiaYet || dogRigidbody.velocity != Vector3.zero)
            {
                // Each obey point brakes harder, so the slide gets shorter.
                dogRigidbody.velocity = Vector3.MoveTowards(dogRigidbody.velocity, Vector3.zero, (inertia + skillObey) * Time.deltaTime);

                if (dogRigidbody.velocity == Vector3.zero)
                {
                    inertiaYet = true;
                    myAnimator.SetBool("Sit", true);
                }
            }
        }
        else
        {
            Vector3 direction = Vector3.zero;

            if (Input.GetKey(KeyCode.UpArrow))
            {
                direction.z += 1;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                direction.z -= 1;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                direction.x += 1;
            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                direction.x -= 1;
            }

            dogRigidbody.velocity = direction.normalized * (moveSpeed + skillSpeed);
        }

        GameManager.Instance.dogMoving = dogRigidbody.velocity != Vector3.zero;
    }

    void Update()
    {
        if (GameManager.Instance.barking)
        {
            myAnimator.SetBool("Bark", true);
        }
    }
}
