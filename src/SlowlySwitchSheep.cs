/*
 * Both trigger handlers are empty, so objects entering or leaving the zone change nothing.
 */
using UnityEngine;

public class SlowlySwitchSheep : MonoBehaviour {
	void OnTriggerEnter(Collider sheep)
	{

	}

	void OnTriggerExit(Collider sheep){

	
	}
}
