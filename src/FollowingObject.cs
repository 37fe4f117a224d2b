/*
 * Each frame, places this object at followedObject's position plus the fixed posX, posY, posZ
 * offset, without copying its rotation.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class FollowingObject : MonoBehaviour
{
    public float posX;
    public float posY;
    public float posZ;
    public Transform followedObject;

  

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(followedObject.position.x + posX, followedObject.position.y + posY, followedObject.position.z + posZ);
    }
}
