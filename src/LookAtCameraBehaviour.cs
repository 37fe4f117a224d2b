using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour {

	void Start () {
	
	}

	void Update () {

	    // Camera.current can be null outside rendering, so the frame is skipped.
	    if(Camera.current == null)
	    {
	        return;
	    }

	    // Keeps its own Y so that only yaw turns.
	    transform.LookAt(new Vector3(Camera.current.transform.position.x, 
	                                 transform.position.y, 
	                                 Camera.current.transform.position.z));
	}
}
