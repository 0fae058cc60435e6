/*
 * Removes a foundation piece once its hit points drop to zero or below, first telling SaveManager
 * its name and position. OnDestroy then clears the shark attack flags and releases the object
 * directly above.
 */
using UnityEngine;

public class FoundationHP : MonoBehaviour
{

		private SaveManager sm;
	
        [SerializeField]
		private int hp = 100;

        public int HP 
            {
                    get { return hp; }
                    set { hp = value; }
            }

		void Awake ()
		{
				sm = GameObject.FindGameObjectWithTag ("GameController").GetComponent<SaveManager> ();
		}
    

    	void Update ()
		{
				if (hp <= 0) {
						SharkHeadTrigger.canAttack = false;
						SharkAI.isAttack = false;
						sm.RemoveElement (gameObject.name, transform.position);
						Destroy (gameObject);
				}
		}

		void OnDestroy ()
		{
				SharkHeadTrigger.canAttack = false;
				SharkAI.isAttack = false;

				RaycastHit hit;
				// The piece above is renamed to the text before its first '(' plus its position.
				// For example, "Wall(Clone)" at (1,2,3) becomes "Wall|1|2|3".
				if (Physics.Raycast (transform.position, transform.up, out hit, 1) && hit.transform != transform) {
						hit.transform.gameObject.name = hit.transform.gameObject.name.Split ('(') [0] + "|" + hit.transform.position.x + "|" + 
								hit.transform.position.y + "|" + hit.transform.position.z;
						if (hit.transform.gameObject.GetComponent<Rigidbody> () != null) {
								hit.transform.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
						}
				}
		}
}
