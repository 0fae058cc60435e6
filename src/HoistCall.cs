/*
 * While enabled, shows a call button if a Hoist lies straight above or below within 512 units and
 * more than 1 unit from this object. CallElevator sends that hoist to this raycast height.
 */
using UnityEngine;

public class HoistCall : MonoBehaviour
{

		public Transform raycast;
		public GameObject callButton;

		void OnEnable ()
		{
				RaycastHit hit;
				if (Physics.Raycast (raycast.position, Vector3.up, out hit, 512)) {
						// Only the first collider hit counts, so a hoist behind another collider
						// is not found.
						if (hit.transform != transform) {
								if (hit.transform.tag == "Hoist" && Vector3.Distance (transform.position, hit.transform.position) > 1) {
										callButton.SetActive (true);
								}
						}
				}

				RaycastHit hit2;
				if (Physics.Raycast (raycast.position, -Vector3.up, out hit2, 512)) {
						if (hit2.transform != transform) {
								if (hit2.transform.tag == "Hoist" && Vector3.Distance (transform.position, hit2.transform.position) > 1) {
										callButton.SetActive (true);
								}
						}
				}
		}

		void OnDisable ()
		{
				// Hiding on disable means OnEnable must find a hoist again before the button
				// reappears.
				callButton.SetActive (false);
		}

		public void CallElevator ()
		{
				RaycastHit hit;
				if (Physics.Raycast (raycast.position, Vector3.up, out hit, 512)) {
						if (hit.transform != transform) {
								if (hit.transform.tag == "Hoist" && Vector3.Distance (transform.position, hit.transform.position) > 1) {
										// If hoists are found both above and below, both get the
										// same target height.
										hit.transform.GetComponent<Hoist> ().HoistCall (raycast.position.y);
										callButton.SetActive (false);
										print ("Elevator Down");
								}
						}
				}

				RaycastHit hit2;
				if (Physics.Raycast (raycast.position, -Vector3.up, out hit2, 512)) {
						if (hit2.transform != transform) {
								if (hit2.transform.tag == "Hoist" && Vector3.Distance (transform.position, hit2.transform.position) > 1) {
										hit2.transform.GetComponent<Hoist> ().HoistCall (raycast.position.y);
										callButton.SetActive (false);
										print ("Elevator Up");
								}
						}
				}
		}
}
