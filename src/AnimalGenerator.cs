/*
 * Spawns animals from prefabs at random spawn points, each after a delay. Start queues the
 * starting population with a 1-second delay, then switches the delay to spawnTimePause for later
 * requests, which AnimalAI sends on death with its class index.
 */
using System.Collections;
using UnityEngine;

public class AnimalGenerator : MonoBehaviour {

	GameObject spawnedAnimal;
	[SerializeField]
	GameObject bearPrefab, boarPrefab, rabbitPrefab, stagPrefab;
	[SerializeField]
	GameObject[] wolfPrefab;
	[SerializeField]
	Transform[] bearSpawnPoint, boarSpawnPoint, wolfSpawnPoint,
	frienlySpawnPoint;
	[SerializeField]
	float spawnTimePause;

	float spawnTime;

	void Start ()
	{
		spawnTime = 1;

		// Starting counts: 1 bear, 7 boars, 5 rabbits, 5 stags and 2 wolves.
		GenerateAnimals(0);

		for (int i = 0; i < 7; i++)
		{
			GenerateAnimals(1);

			if (i < 5)
			{
				GenerateAnimals(2);
				GenerateAnimals(3);
			}

			if (i < 2)
			{
				GenerateAnimals(4);
			}
		}

		// Each SpawnAnimals call runs up to its first yield at once, so the starting spawns
		// already use 1 s and this delay applies only to later calls.
		spawnTime = spawnTimePause;
	}

	/// <summary>
	/// id follows AnimalAI's class order: rabbits and stags share frienlySpawnPoint, and wolves
	/// also pick a random prefab. Any other id spawns nothing.
	/// </summary>
	public void GenerateAnimals(int id)
	{
		switch (id)
		{
			case 0:
				StartCoroutine(SpawnAnimals(bearPrefab, bearSpawnPoint[Random.Range(0, bearSpawnPoint.Length)]));
				break;
			case 1:
				StartCoroutine(SpawnAnimals(boarPrefab, boarSpawnPoint[Random.Range(0, boarSpawnPoint.Length)]));
				break;
			case 2:
				StartCoroutine(SpawnAnimals(rabbitPrefab, frienlySpawnPoint[Random.Range(0, frienlySpawnPoint.Length)]));
				break;
			case 3:
				StartCoroutine(SpawnAnimals(stagPrefab, frienlySpawnPoint[Random.Range(0, frienlySpawnPoint.Length)]));
				break;
			case 4:
				StartCoroutine(SpawnAnimals(wolfPrefab[Random.Range(0, wolfPrefab.Length)], wolfSpawnPoint[Random.Range(0, wolfSpawnPoint.Length)]));
				break;
		}
	}

	IEnumerator SpawnAnimals(GameObject _prefab, Transform _pos)
	{
		yield return new WaitForSeconds(spawnTime);
		spawnedAnimal = Instantiate(_prefab, _pos.position, Quaternion.identity);
	}
}
