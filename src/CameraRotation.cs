/*
 * Orbits the camera around a target: keys and one-finger horizontal swipes rotate the
 * initialPosition transform about objectReference on the world vertical axis. Each frame, the
 * camera copies that transform's position and turns to face the target. Swipes count only while
 * the GameManager reports the Game state and the dog is neither stopped, barking nor moving.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour {

	// Creo un objeto
	public Transform followedObject;
	// Esta será  la referencia del objeto para rotar alrededor
	public Transform objectReference;
	// Botón de stop
	public GameObject stopButton;
	public float perspectiveX;
	public float perspectiveY;
	public float perspectiveZ = -15;
	public float cameraVelocity = 10;
	public float zoomSpeed = 0.5f;
	/// <summary>
	/// Scales the orbit speed: keys turn 100*vel degrees per second, which is 500 with the default
	/// of 5.
	/// </summary>
	public float vel = 5f;
	/// <summary>
	/// Orbit anchor: keys and swipes rotate this transform, and the camera copies its position
	/// every frame.
	/// </summary>
	public Transform initialPosition;

	//Para swap
	Vector2 swipeStart = new Vector2(0,0);
	/// <summary>
	/// Screen-pixel touch positions, reset to zero whenever no finger is down.
	/// </summary>
	Vector2 swipeEnd = new Vector2(0,0);

	private float INITIAL_DISTANCE_Y = -15f;
	private Transform originalTransform;
	private Camera thisCamera;
	private float topePrueba;
	private float totalScreenLeftX;
	private float totalScreenRightX;
	private float totalScreenUpY;
	private float totalScreenDownY;
	private float potencia;
	private GameManager gameManager;

    void Awake()
    {
		// Update reads the dog and game state from this component every frame, so the scene needs
		// an object tagged GameManager that carries it.
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

    }
    void Start () {
		totalScreenRightX = Screen.width/2 + Screen.width/4;
		totalScreenLeftX = Screen.width/2 - Screen.width/4;
		totalScreenUpY = Screen.height/2 + Screen.height/4;
		totalScreenDownY = Screen.height/2 - Screen.height/4;
		
		originalTransform = transform;
		// originalTransform is the camera's own Transform, so this moves the camera 15 units down;
		// the assignment below then replaces that position.
		originalTransform.position = new Vector3(transform.position.x, transform.position.y + INITIAL_DISTANCE_Y, transform.position.z); 	
		thisCamera = GetComponent<Camera>();

		transform.position = initialPosition.position;
    } 


	void Update () {

		

		if (Input.GetKey(KeyCode.X))
		{
			
			thisCamera.fieldOfView += 0.1f;
		}
		else if (Input.GetKey(KeyCode.Z))
		{
			
			thisCamera.fieldOfView -= 0.1f;
		}
		else if (Input.GetKey(KeyCode.Q))
		{
			// Rotates the anchor about world up through the target; W turns the same amount the
			// other way.
			initialPosition.RotateAround(objectReference.position, new Vector3(0, 1, 0), 100f*vel * Time.deltaTime);
		}
		else if (Input.GetKey(KeyCode.W))
		{
			initialPosition.RotateAround(objectReference.position, new Vector3(0, 1, 0),- 100f*vel * Time.deltaTime);
		}

		

		transform.position = initialPosition.position;
		// Lerp clamps its factor to 1, so a factor of 5 yields the target's position and the
		// camera faces objectReference.
		transform.LookAt(Vector3.Lerp(initialPosition.position, objectReference.position, 5f));

		if (!gameManager.DogMovement.dogStops && !gameManager.barking && gameManager.gameState.ToString() == "Game")
		{
			if (Input.touchCount == 0)
			{
				swipeStart = Vector2.zero;
				swipeEnd = Vector2.zero;
			}
			else if (Input.touchCount == 1 && !gameManager.dogMoving)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					swipeStart = touch.position;
				}
				if (touch.phase == TouchPhase.Moved)
				{
					swipeEnd = touch.position;
					// Positive when the finger moves left. Its sign flips the axis and so the turn
					// direction, and the angle grows with the drag: 50 px left gives 500*deltaTime
					// + 5 degrees.
					potencia = swipeStart.x - swipeEnd.x;
					initialPosition.RotateAround(objectReference.position, new Vector3(0, potencia, 0), 100f*vel * Time.deltaTime + Mathf.Abs(potencia / 10f));
					// The next Moved frame measures from here, so each frame turns only by the
					// latest drag.
					swipeStart = swipeEnd;
				}
				transform.LookAt(Vector3.Lerp(initialPosition.position, objectReference.position, 5f));
			}
		}
	}
}
