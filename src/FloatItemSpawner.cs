/*
 * Spawns floating item prefabs, loaded from Resources by the name of the chosen entry in items,
 * once every spawnTimer seconds. Update adds frame time to sTime, and when sTime reaches
 * spawnTimer it calls one spawning method, which resets sTime to zero.
 */
using UnityEngine;

public class FloatItemSpawner : MonoBehaviour
{
		private float sTime;

		public float spawnTimer = 25f;
		public GameObject[] items;

		private Transform tPlayer;
		private Transform tIsland;

		public static bool isSpawnBomb;

		void Awake ()
		{
				tPlayer = GameObject.FindGameObjectWithTag ("Player").transform;
				tIsland = GameObject.FindGameObjectWithTag ("Island").transform;

		}

		void Update ()
		{
				// Beyond 80 units from the island, items appear in open water; otherwise they
				// appear near land. Both branches share one timer.
				if (Vector3.Distance (tPlayer.position, tIsland.position) > 80) {
						if (sTime >= spawnTimer) {
								SpawningProcess ();
						} else {
								sTime += Time.deltaTime;
						}
				} else {
						if (sTime >= spawnTimer) {
								SpawningOnLand ();
						} else {
								sTime += Time.deltaTime;
						}
				}
		}

		void SpawningOnLand ()
		{
				int randomIndex = Random.Range (0, items.Length);
				// Only these three indices spawn on land. Any other roll still resets the timer,
				// so that interval spawns nothing.
				if (randomIndex == 0 || randomIndex == 9 || randomIndex == 14) {
						Instantiate (Resources.Load ("FloatItems/" + items [randomIndex].name), 
				new Vector3 (Random.Range (425, 444), 0, Random.Range (520, 530)), Quaternion.identity);
				}
				sTime = 0;
		}


		void SpawningProcess ()
		{
				int randomIndex = Random.Range (0, items.Length);               

				// Index 8 spawns only while isSpawnBomb is set.
				if (randomIndex == 8) {                
						if (isSpawnBomb) {                
								Instantiate (Resources.Load ("FloatItems/" + items [randomIndex].name), 
					new Vector3 (Random.Range (20, 50), -0.1f, Random.Range (20, 50)), Quaternion.identity);
								print ("出现地雷");
						} else {
								randomIndex = 6;
						}
				} else {
						Instantiate (Resources.Load ("FloatItems/" + items [randomIndex].name), 
				new Vector3 (Random.Range (-15, 15), -0.1f, Random.Range (-15, 15)), Quaternion.identity);	
				}
				sTime = 0;
		}

}
