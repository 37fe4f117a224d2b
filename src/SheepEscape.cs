/*
 * Sizes this sheep's capsule trigger from the selected dog's saved skills, then sets `earNear`,
 * `newGroup` and `mySheepFriend` on the linked `SheepMovement` from trigger contact with the Dog
 * and with other SheepEar triggers. With `barkNeeded` the dog counts only while
 * `GameManager.barking` is set, and `StopEarBarking` clears it `timeBarking` seconds later;
 * without it, the dog counts from contact until exit. Start must run before the trigger handlers,
 * since they scale from the stored `radius`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SheepEscape : MonoBehaviour
{
    public bool barkNeeded;
    public SheepMovement sheepMovement;
    public bool sheepBetterEscape;

    private float skillStealth;
    private float skillBark;
    private GameManager gameManager;
    /// <summary>
    /// Base size; Start adds `skillBark * 1.5` or subtracts `skillStealth * 0.5`. For example, bark
    /// skill 2 gives 0.5 + 3 = 3.5, and stealth skill 1 gives 0.5 - 0.5 = 0.
    /// </summary>
    public float radius = 0.5f;
    /// <summary>
    /// Lets only one bark be registered per `timeBarking` window; it is cleared on registration and
    /// restored by StopEarBarking.
    /// </summary>
    private bool canEarBarking = true;

    void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so unsaved skills leave the radius at
        // its base value.
        int dogSelected = PlayerPrefs.GetInt("DogSelected");

        skillStealth = PlayerPrefs.GetInt("Dog" + dogSelected + "_Skill_Stealth");
        skillBark = PlayerPrefs.GetInt("Dog" + dogSelected + "_Skill_Bark");

        if (barkNeeded)
        {
            radius += skillBark * 1.5f;
        }
        else
        {
            radius -= skillStealth * 0.5f;
        }

        // The enlargements below multiply the stored `radius`, not the collider's current size, so
        // they never compound.
        GetComponent<CapsuleCollider>().radius = radius;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Dog")
        {
            if (barkNeeded)
            {
                if (canEarBarking && gameManager.barking)
                {
                    if (sheepBetterEscape)
                    {
                        GetComponent<CapsuleCollider>().radius = radius * 1.25f;
                    }

                    // Blocks further registrations until the coroutine restores the flag.
                    canEarBarking = false;
                    sheepMovement.earNear = true;
                    StopCoroutine(StopEarBarking());
                    StartCoroutine(StopEarBarking());
                }
            }
            else if (!barkNeeded)
            {
                if (sheepBetterEscape)
                {
                    GetComponent<CapsuleCollider>().radius = radius * 2f;
                }

                sheepMovement.earNear = true;
            }
        }
        else if (!barkNeeded && other.tag == "SheepEar")
        {
            sheepMovement.newGroup = true;
            SheepEscape sEscape = other.GetComponent<SheepEscape>();
            if (sEscape != null){
                if (sEscape.sheepMovement.mySheepFriend != null)
                {
                    sheepMovement.mySheepFriend = other.transform.parent.gameObject;
                }
                else
                {
                    sheepMovement.mySheepFriend = other.transform.parent.gameObject;
                }
            }
            else
            {
                sheepMovement.mySheepFriend = other.transform.parent.gameObject;
            }
        }
    }

    /// <summary>
    /// Links the friend on the first frame of contact, before OnTriggerStay runs.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!barkNeeded && other.tag == "SheepEar")
        {
            sheepMovement.newGroup = true;
            SheepEscape sEscape = other.GetComponent<SheepEscape>();
            if (sEscape != null)
            {
                if (sEscape.sheepMovement.mySheepFriend != null)
                {
                    sheepMovement.mySheepFriend = other.transform.parent.gameObject;
                }
                else
                {
                    sheepMovement.mySheepFriend = other.transform.parent.gameObject;
                }
            }
            else
            {
                sheepMovement.mySheepFriend = other.transform.parent.gameObject;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // The dog leaving ends the alert and restores the skill-based radius; in bark mode, the
        // coroutine may already have cleared `earNear`.
        if (other.tag == "Dog")
        {
            sheepMovement.earNear = false;
            GetComponent<CapsuleCollider>().radius = radius;
        }
        else if (other.tag == "SheepEar")
        {
            // Losing any ear contact drops the group link, whatever `barkNeeded` is.
            sheepMovement.newGroup = false;
            sheepMovement.mySheepFriend = null;
        }
    }

    IEnumerator StopEarBarking()
    {
        yield return new WaitForSeconds(gameManager.timeBarking);

        sheepMovement.earNear = false;
        canEarBarking = true;
    }
}
