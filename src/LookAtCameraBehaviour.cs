using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour {

	void Start () {
	
	}

	void Update () {

	    // Without a main camera the frame is skipped.
	    if(Camera.main == null)
	    {
	        return;
	    }

	    // Keeps its own Y so that only yaw turns.
	    transform.LookAt(new Vector3(Camera.main.transform.position.x, 
	                                 transform.position.y, 
	                                 Camera.main.transform.position.z));
	}
}
