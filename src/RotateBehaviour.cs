/*
 * Spins the object each frame by RotationAmount degrees per second on each axis.
 */
using UnityEngine;

public class RotateBehaviour : MonoBehaviour {


	void Start () {
	
	}

	
	void Update () {

        transform.Rotate(RotationAmount*Time.deltaTime);
	}

    public Vector3 RotationAmount;
}
