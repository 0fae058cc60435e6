/*
 * Moves an elevator platform vertically to the height held in pointPosition.y. arrowUp and
 * arrowDown pick that target by raycasting from the raycast transform, and HoistCall sets it from
 * outside; each of these sets isMove. Update then slides the platform at 1.2 units per second
 * until it arrives, stops sound and animation, and raycasts again to decide which arrow buttons
 * show.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Hoist : MonoBehaviour
{

		private Animation animation;
		public Rigidbody platform;
		public GameObject upButton;
		public GameObject downButton;
		public Transform raycast;
		public AudioSource hoistSound;

		private Vector3 pointPosition;
		private bool isMove;

		void Awake ()
		{
				animation = GetComponent<Animation> ();

		}

		void Start ()
		{
				animation [animation.clip.name].speed = 0.2f;
				animation.Stop ();
				CheckPlatformDown ();
				CheckPlatformUp ();
				GroundCheck ();
				isMove = false;
		}

		void Update ()
		{
				if (isMove) {
						if (!hoistSound.isPlaying) {
								hoistSound.Play ();
						}

						platform.position = Vector3.MoveTowards (platform.position, new Vector3 (platform.position.x , pointPosition.y , platform.position.z), 1.2f*Time.deltaTime);                        
		                
						// Exact equality works because MoveTowards returns the target itself once
						// it is within one step.
						if (platform.position.y == pointPosition.y) {
								hoistSound.Stop ();
								isMove = false;
								animation.Stop ();
								CheckPlatformDown ();
								CheckPlatformUp ();
								GroundCheck ();
						}
				}
		}

		public void arrowUp ()
		{
				// Presses are ignored while HoistMove is still playing.
				if (!animation.IsPlaying ("HoistMove")) {
						animation [animation.clip.name].speed = 0.1f;
						animation.Play ("HoistMove");
						CheckPlatformUp ();
						isMove = true;
				}
		}

		public void arrowDown ()
		{
				if (!animation.IsPlaying ("HoistMove")) {
						animation [animation.clip.name].speed = -0.1f;
						animation.Play ("HoistMove");
						CheckPlatformDown ();
						isMove = true;
				}
		}

		void CheckPlatformUp ()
		{
				RaycastHit hit;
				if (Physics.Raycast (raycast.position, transform.up, out hit, 3, 66048)) {
						if (hit.transform.tag == "HoistTrigger") {
								upButton.SetActive (true);
								// Only a HoistTrigger found above within 3 units enables the up
								// button and becomes the next target. Anything else hides the
								// button and leaves the target unchanged.
								pointPosition.y = hit.transform.position.y;
						} else if (hit.transform.tag != "HoistTrigger") {
								upButton.SetActive (false);
						}
				} else {
						upButton.SetActive (false);
				}
		}

		void CheckPlatformDown ()
		{
				RaycastHit hit;
				if (Physics.Raycast (raycast.position, -transform.up, out hit, 3, 512)) {
						if (hit.transform.tag == "HoistTrigger" || hit.transform.tag == "Foundation" || hit.transform.tag == "Roof") {
								pointPosition.y = hit.transform.position.y;
						}
				}
		}

		void GroundCheck ()
		{
				RaycastHit hit;
				if (Physics.Raycast (raycast.position, -transform.up, out hit)) {
						if (hit.transform.tag == "Foundation" || hit.transform.tag == "Roof") {
								// The down button shows only when the platform is more than 1 unit
								// from the foundation or roof hit below. If the ray hits anything
								// else, the button keeps its current state.
								if (Vector3.Distance (platform.position, hit.point) > 1) {                                        
										downButton.SetActive (true);
								} else {
										downButton.SetActive (false);
								}
						}
				}
		}

		public void HoistCall (float posY)
		{
				pointPosition.y = posY;
				upButton.SetActive (true);
				downButton.SetActive (true);
				isMove = true;
		}

}
