/*
 * Holds a rigidbody at or below its starting height and, for Box-tagged objects, lowers mass by
 * the selected dog's strength skill.
 */
using UnityEngine;

public class GravityObject : MonoBehaviour {

	private Rigidbody myRigidbody;
	private float originalYPosition;
	private float skillStrenght = 1.5f;

	// Use this for initialization
	void Start () {
		myRigidbody = gameObject.GetComponent<Rigidbody>();
		originalYPosition = myRigidbody.transform.position.y;

		skillStrenght = myRigidbody.mass;

		if (gameObject.tag == "Box"){
			int selectedDog = PlayerPrefs.GetInt("DogSelected");
			// Each strength level removes 0.25 mass, e.g. mass 3 at level 2 becomes 2.5; a missing
			// key reads as 0.
			skillStrenght -= PlayerPrefs.GetInt("Dog" + selectedDog + "_Skill_strength")*0.25f;
			myRigidbody.mass = skillStrenght;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (myRigidbody.transform.position.y > originalYPosition){
			myRigidbody.transform.position = new Vector3(myRigidbody.transform.position.x,originalYPosition,myRigidbody.transform.position.z);
		}
	}
}
