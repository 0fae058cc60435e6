/*
 * Drives one wild animal. It wanders between random reachable NavMesh points, chases the player
 * once the player is within its current attack range, and in melee range attacks by raycasting
 * forward and lowering PlayerStats health. Awake finds the player, the blood-splat HUD and the
 * AnimalGenerator by tag, so those tagged objects must exist when it runs. Update does nothing
 * until the first waypoint search sets AlreadyGetPoint. SetDamage lowers health and briefly widens
 * the chase range; on death it asks the generator for a replacement of the same class and destroys
 * this object later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class AnimalAI : MonoBehaviour {

	enum AnimalClass { bear, boar, rabbit, stag, wolf}

	public bool AlreadyGetPoint;

	/// <summary>
	/// Two HUD images, taken in Start from children 0 and 3 of the BloodSplat object; AttackedHUD
	/// shows them one after the other.
	/// </summary>
	Image[] bloodSplat = new Image[2];

	NavMeshAgent agent;
	Animation anim;
	AudioSource soundAnimal;
	PlayerStats playerStats;
	AnimalGenerator animalGenerator;

	bool death;
	/// <summary>
	/// Chase distance: equals attackRadius normally and attackRadius * 5 while TimerAttackRange
	/// runs after a non-fatal hit.
	/// </summary>
	float currentAttackRange;

	Transform bloodSplatGo;
	Transform tPlayer;

	[Header("Stats")]
	[SerializeField]
	float animalHealth = 100;
	[SerializeField]
	float walkSpeed = 1;
	[SerializeField]
	float runSpeed = 2;
	[SerializeField]
	AnimalClass animalClass;

	[Header("Attacks")]
	[SerializeField]
	bool canAttack = true;
	[SerializeField]
	float attackRadius = 5;
	[SerializeField]
	float attackDistance = 2;
	/// <summary>
	/// Arrival threshold: within this distance of the waypoint the animal idles and a new waypoint
	/// is scheduled.
	/// </summary>
	[SerializeField]
	float distanceToWaypoint = 2;
	[SerializeField]
	float damage = 10;
	[SerializeField]
	bool shakeEffect;

	/// <summary>
	/// A single current wander target on the NavMesh.
	/// </summary>
	[SerializeField]
	Vector3 waypoints;

	[Header("Sounds")]
	public AudioClip[] attackSounds;
	public AudioClip runSound;
	public AudioClip deathSound;

	[HideInInspector]
	public int dropCount;

	private void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animation>();
		soundAnimal = GetComponent<AudioSource>();
		tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
		playerStats = tPlayer.GetComponent<PlayerStats>();
		bloodSplatGo = GameObject.FindGameObjectWithTag("BloodSplat").transform;
		animalGenerator = GameObject.FindGameObjectWithTag("Island").GetComponent<AnimalGenerator>();
	}

	void Start ()
	{
		currentAttackRange = attackRadius;
		death = false;

		if (animalClass == AnimalClass.bear)
			dropCount = 2;
		else
			dropCount = 1;

		// The first waypoint search waits one second; until it succeeds, Update returns early.
		RandomP(transform.position, 1);

		bloodSplat[0] = bloodSplatGo.GetChild(0).GetComponent<Image>();
		bloodSplat[1] = bloodSplatGo.GetChild(3).GetComponent<Image>();
	}

	void RandomP(Vector3 center, float time)
	{
		StartCoroutine(RandomPoint(center, time));
	}

	/// <summary>
	/// Tries up to 30 random points within 20 units of center, snapping each to the NavMesh within
	/// 5 units. Each snapped point with a complete path becomes the waypoint and the loop
	/// continues, so the last such point wins. The first snapped point without a complete path ends
	/// the loop and retries after 0.1 s from the current position. If no sample snaps, nothing is
	/// set.
	/// </summary>
	IEnumerator RandomPoint(Vector3 center, float time)
	{
		yield return new WaitForSeconds(time);

		for (int i = 0; i < 30; i++)
		{
			Vector3 randomPoint = center + Random.insideUnitSphere * 20;
			NavMeshHit hit;
			if (NavMesh.SamplePosition(randomPoint, out hit, 5, NavMesh.AllAreas))
			{
				var navMeshPath = new NavMeshPath();
				agent.CalculatePath(hit.position, navMeshPath);
				if (navMeshPath.status == NavMeshPathStatus.PathComplete)
				{
					waypoints = hit.position;
					AlreadyGetPoint = true;
				}
				else
				{
					RandomP(transform.position, 0.1f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Used by NextPos: returns the first snapped point with a complete path, and if all 30 tries
	/// fail, starts over from the current position.
	/// </summary>
	Vector3 RandomPoint(Vector3 center)
	{
		for (int i = 0; i < 30; i++)
		{
			Vector3 randomPoint = center + Random.insideUnitSphere * 20;
			NavMeshHit hit;

			if (NavMesh.SamplePosition(randomPoint, out hit, 5, NavMesh.AllAreas))
			{
				var navMeshPath = new NavMeshPath();
				agent.CalculatePath(hit.position, navMeshPath);

				if (navMeshPath.status == NavMeshPathStatus.PathComplete)
					return hit.position;
			}
		}
		return RandomPoint(transform.position);
	}
	
	void Update () {

		if (!AlreadyGetPoint)
			return;

		if (!death)
		{
			float distToPlayer = Vector3.Distance(tPlayer.position, transform.position);
			Quaternion rotationToPlayer = Quaternion.LookRotation(tPlayer.position - transform.position, Vector3.up);

			// Wander branch: the player is out of range, or more than 1 unit above the animal, so
			// the animal ignores them.
			if (distToPlayer >= currentAttackRange || tPlayer.position.y > transform.position.y + 1)
			{
				float distToWaypoint = Vector3.Distance(waypoints, transform.position);
				if (distToWaypoint >= distanceToWaypoint)
				{
					Quaternion rotationToWaypoint = Quaternion.LookRotation(waypoints - transform.position, Vector3.up);
					transform.rotation = Quaternion.Slerp(transform.rotation, rotationToWaypoint, Time.deltaTime);
					agent.destination = waypoints;
					agent.speed = walkSpeed;
					anim.Play("Walk", PlayMode.StopAll);
				}
				else
				{
					anim.Play("Idle", PlayMode.StopAll);
					StartCoroutine(NextPos());
				}
			}
			else if (distToPlayer < currentAttackRange && distToPlayer > attackDistance)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, rotationToPlayer, Time.deltaTime);
				agent.destination = tPlayer.position;
				anim.Play("Run", PlayMode.StopAll);

				if (shakeEffect)
				{
					CameraShake.Shake(0.06f, 0.06f, CameraShake.ShakeMode.XY);
				}

				// Wandering sets walkSpeed and attacking sets 0, so this runs on entering a chase
				// and the run sound plays once per chase start.
				if (agent.speed != runSpeed)
				{
					if(runSound != null)
						soundAnimal.PlayOneShot(runSound);

					agent.speed = runSpeed;
				}
			}
			else if(distToPlayer <= attackDistance && canAttack)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, rotationToPlayer, Time.deltaTime);
				agent.speed = 0;
				// A new attack starts only after any hit or attack animation has ended, which
				// spaces out damage.
				if (!anim.IsPlaying("GetHit") 
					&& !anim.IsPlaying("Attack1") 
					&& !anim.IsPlaying("Attack2") 
					&& !anim.IsPlaying("Attack3"))
				{
					// Integer Random.Range excludes the maximum, so this picks Attack1, Attack2 or
					// Attack3.
					anim.Play("Attack" + Random.Range(1, 4), PlayMode.StopAll);

					if(attackSounds.Length > 0)
						soundAnimal.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);

					if (shakeEffect)
					{
						CameraShake.Shake(0.08f, 0.08f, CameraShake.ShakeMode.XY);
					}
					AnimalAttack();
				}
			}
		}
	}  

	/// <summary>
	/// Damage lands only when a 2-unit forward ray hits an object tagged ItemAbserb. If the
	/// player's health is already at or below zero, the animal's sound is stopped instead.
	/// </summary>
	void AnimalAttack()
	{
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		if (Physics.Raycast(transform.position, forward, out hit, 2.0f) && hit.collider.gameObject.tag == "ItemAbserb")
		{
			if (playerStats.currentHealth > 0)
			{
				playerStats.currentHealth -= damage;
				StartCoroutine(AttackedHUD());
			}
			else
			{
				soundAnimal.Stop();
			}
		}
	}

	/// <summary>
	/// Ignored once dead. A non-fatal hit starts a 3 to 6 s TimerAttackRange (integer Random.Range
	/// excludes 7). Timers can overlap, and the first one to finish restores the normal range.
	/// </summary>
	public void SetDamage(int _damage)
	{
		if (!death)
		{
			animalHealth -= _damage;
			anim.Play("GetHit", PlayMode.StopAll);

			if (animalHealth <= 0)
			{
				death = true;
				agent.enabled = false;
				anim.Play("Death", PlayMode.StopAll);

				if (deathSound != null)
				{
					soundAnimal.Stop();
					soundAnimal.PlayOneShot(deathSound);
				}

				animalGenerator.GenerateAnimals((int)animalClass);
				StartCoroutine(DropItems());
			}
			else
			{
				StartCoroutine(TimerAttackRange(Random.Range(3, 7)));
			}
		}
	}

	/// <summary>
	/// Example: attackRadius 5 and _maxTime 4 give range 25 for about 4 s, then 5 again.
	/// </summary>
	IEnumerator TimerAttackRange(int _maxTime)
	{
		int time = 0;
		currentAttackRange = attackRadius * 5;

		while(time < _maxTime)
		{
			time++;
			yield return new WaitForSeconds(1);
		}

		currentAttackRange = attackRadius;

		yield break;
	}

	IEnumerator NextPos()
	{
		yield return new WaitForSeconds(Random.Range(5f, 8f));
		if (!death)
			waypoints = RandomPoint(transform.position);
		yield break;
	}

	/// <summary>
	/// Shows the first splat at random alpha 0.5 to 0.8 for 0.7 s, then the second for 0.8 s.
	/// </summary>
	IEnumerator AttackedHUD()
	{
		bloodSplat[0].enabled = true;
		Color c0 = bloodSplat[0].color;
		c0.a = Random.Range(0.5f, 0.8f);
		bloodSplat[0].color = c0;	

		yield return new WaitForSeconds(0.7f);

		bloodSplat[0].enabled = false;
		bloodSplat[1].enabled = true;
		Color c = bloodSplat[1].color;
		c.a = Random.Range(0.5f, 0.8f);
		bloodSplat[1].color = c;
		yield return new WaitForSeconds(0.8f);

		bloodSplat[1].enabled = false;

		yield break;
	}

	/// <summary>
	/// The EnemyDeath tag is what AnimalCraft.UseKnife looks for. A carcass that is never cut is
	/// destroyed after 270 s.
	/// </summary>
	IEnumerator DropItems()
	{
		transform.tag = "EnemyDeath";

		yield return new WaitForSeconds(270);

		Destroy(this.gameObject);

		yield break;
	}
}
