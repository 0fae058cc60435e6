/*
 * When another HoistTrigger-tagged collider enters, its layer flips between 9 and 16, so each
 * entry toggles it.
 */
using UnityEngine;

public class HoistTrigger : MonoBehaviour
{
		void OnTriggerEnter (Collider other)
		{
				if (other.transform.tag == "HoistTrigger") {
						if (other.gameObject.layer == 9) {
								other.gameObject.layer = 16;
						}
						else if (other.gameObject.layer == 16) {
								other.gameObject.layer = 9;
						}	
				}  
		}
}
