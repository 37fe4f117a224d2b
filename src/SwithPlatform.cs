/*
 * Pressure switch that counts objects tagged tagObjects resting on it, using collisions or
 * triggers as isTrigger selects. When the count reaches totalObjects it calls ActiveMovement on
 * the linked MovingObject. When the count drops below it, DesactiveMovement is called unless
 * worksLikeButton keeps the switch latched. The TextMesh label shows the tag and the required
 * count.
 */
using UnityEngine;

public class SwithPlatform : MonoBehaviour {
	
	public MovingObject theMovingObject;
	public bool isTrigger;
	public string tagObjects = string.Empty;
	public int totalObjects = 1;
	public bool activateText;
	public bool interactueWithMovingObject = true;
	public bool worksLikeButton = true;
	public TextMesh platformText;

	private int objectsOn;

	void Start(){
		if (activateText) {
			if(platformText.text.StartsWith("Sheep")){
				// While the label starts with "Sheep", only the first five characters of the tag
				// are shown, so tagObjects needs at least five characters or Substring throws; the
				// tag SheepIA with a total of 3 shows "Sheep x3".
				platformText.text = tagObjects.Substring(0,5) + " x" + totalObjects;
			}else{
				platformText.text = tagObjects + " x" + totalObjects;
			}
		}
	}
	
	void OnCollisionEnter(Collision theObject) {
		if (!isTrigger && theObject.gameObject.tag == tagObjects) {
			objectsOn++;
			if (platformText.text.StartsWith("Sheep")) {
				platformText.text = tagObjects.Substring(0, 5) + " x" + totalObjects;
			} else {
				platformText.text = tagObjects + " x" + totalObjects;
			}

			// The test is >=, so every further arrival past the goal calls ActivateSwitch again.
			if (objectsOn >= totalObjects) {
				ActivateSwitch ();
			}
		}
	}
	
	void OnCollisionExit(Collision theObject) {
		if (!isTrigger && theObject.gameObject.tag == tagObjects) {
			objectsOn--;
			if (platformText.text.StartsWith("Sheep")) {
				platformText.text = tagObjects.Substring(0, 5) + " x" + totalObjects;
			} else {
				platformText.text = tagObjects + " x" + totalObjects;
			}

			// With worksLikeButton set, the switch stays active after objects leave.
			if (objectsOn < totalObjects && !worksLikeButton) {
				DesactivateSwitch ();
			}
		}
	}

	void OnTriggerEnter(Collider theObject) {
		if (isTrigger && theObject.tag == tagObjects) {
			objectsOn++;
			if (platformText.text.StartsWith("Sheep")) {
				platformText.text = tagObjects.Substring(0, 5) + " x" + totalObjects;
			} else {
				platformText.text = tagObjects + " x" + totalObjects;
			}

			if (objectsOn >= totalObjects) {
				// Once the label reads this, it no longer starts with "Sheep", so later updates
				// show the whole tag.
				platformText.text = "Activated Switch";
				ActivateSwitch ();
			}
		}
	}

	void OnTriggerExit(Collider theObject) {
		if (isTrigger && theObject.tag == tagObjects) {
			objectsOn--;
			if (platformText.text.StartsWith("Sheep")) {
				platformText.text = tagObjects.Substring(0, 5) + " x" + totalObjects;
			} else {
				platformText.text = tagObjects + " x" + totalObjects;
			}

			if (objectsOn < totalObjects && !worksLikeButton) {
				DesactivateSwitch ();
			}
		}
	}

	void ActivateSwitch() {

		if (interactueWithMovingObject) {
			theMovingObject.ActiveMovement();
		}

	}

	void DesactivateSwitch() {

		if (interactueWithMovingObject) {
			theMovingObject.DesactiveMovement();
		}
	}
}
