/*
 * Switches the Light-tagged lights on and off through a generator that plays sound and animation,
 * keeping the on/off state in ProtectedPrefs under iLight. Awake hooks SwitcherGenerator to
 * PointerDown on the first child of the Switch-tagged object, Start restores the saved state, and
 * each press flips it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Generator : MonoBehaviour
{
		private Animation animationComponent;
		private AudioSource aSource;
		private bool iLight;
		void Awake ()
		{
				animationComponent = GetComponent<Animation> ();
				aSource = GetComponent<AudioSource> ();
				Transform tSwitcher = GameObject.FindGameObjectWithTag ("Switch").transform;	
				EventTrigger.Entry entryEnter = new EventTrigger.Entry ();
				entryEnter.eventID = EventTriggerType.PointerDown;
				entryEnter.callback.AddListener ((eventData) => {
						SwitcherGenerator ();
				});

				tSwitcher.GetChild (0).GetComponent<EventTrigger> ().triggers.Add (entryEnter);
		}

		void Start ()
		{
				if (ProtectedPrefs.GetInt ("iLight") > 0) {
						iLight = true;
						aSource.Play ();
						animationComponent ["Rotate"].speed = 0.3f;
						animationComponent.Play ("Rotate");
				} else {
						iLight = false;
						animationComponent ["Switcher"].speed = 0.7f;
						animationComponent.Play ("Switcher");
				}
				SwitchLight (iLight);
		}

		public void SwitchLight (bool _state)
		{
				GameObject[] switchingLights = GameObject.FindGameObjectsWithTag ("Light");
				for (int i = 0; i < switchingLights.Length; i++) {
						if (switchingLights [i] != null) {
								// Only the first child of each Light-tagged object is toggled, so
								// the parent stays active and can still be found by tag next time.
								switchingLights [i].transform.GetChild (0).gameObject.SetActive (_state); 
						}		
				}
				iLight = _state;
		}

		public void SwitcherGenerator ()
		{
				if (iLight) {
						SwitchLight (false);
						aSource.Stop ();
						animationComponent ["Switcher"].speed = 0.7f;
						animationComponent.Play ("Switcher");
						ProtectedPrefs.SetInt ("iLight", 0);
				} else {
						SwitchLight (true);
						// A negative speed runs the Switcher clip in reverse, the opposite of the
						// switching-off motion.
						animationComponent ["Switcher"].speed = -0.7f;
						animationComponent.Play ("Switcher");
						aSource.Play ();
						animationComponent ["Rotate"].speed = 0.3f;
						animationComponent.Blend ("Rotate");
						ProtectedPrefs.SetInt ("iLight", 1);
				}
		}
}
