using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Floating item or hook: buoyancy comes from sampled voxel points. A free item drifts, a hooked
/// one is pulled to the player, and a free item is removed after lifeTime seconds.
/// </summary>
public class Float : MonoBehaviour 
{
	public float density = 500;                 //плотность текущего куска плота, влияет на вычисление силы Архимеда	
	public int slicesPerAxis = 2;               //сколько вокселей будет на каждой оси
	public int voxelsLimit = 16;                //с какого количества вокселей будет работать WeldPoints
	public float lifeTime = 120;                //Время жизни куска плота с предметом с плота
	public float speed;
	public bool isConcave;
	
	public static int hookSpeed;
	private float timeToLive;
	private Rigidbody _rigidbody;

	const float DAMPFER = 0.1f; //затухание при движении внутри воды             
	const float WATER_DENSITY = 1000f;	
	private bool isHooked;
	private bool isTrap;	

	private Transform tPlayer;
	private float voxelHalfHeight;              //половина высоты вокселя, выше которой волна уже не будет влиять
	private Vector3 localArchimedesForce;        
	private List<Vector3> voxels;               //массив вокселей
	private bool isMeshCollider;                //true если MeshCollider, false если BoxCollider

	public bool itHook;               
	public bool itBomb;
	private bool autoHook;

	private bool onIsland;
	
	void Awake()
	{
		tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
	}
	void Start () 
	{
		Quaternion currAngle = transform.rotation;          
		Vector3 currPosition = transform.position; 

		// With the transform at the origin and unrotated, local and world points coincide. That
		// lets the voxels be measured from bounds and raycast directly. Rotation and position are
		// put back after slicing.
		transform.rotation = Quaternion.identity;    //обнуляется угол и позиция куска плота, нужно для вычисления макс и мин точек корабля (MeshCollider.bounds)		
		transform.position = Vector3.zero;

		if (GetComponent<Collider>() == null)        //если нет коллайдера
		{
			gameObject.AddComponent<BoxCollider>();
		}

		isMeshCollider = GetComponent<MeshCollider>() != null;

		Bounds thisBounds = GetComponent<Collider>().bounds;

		// voxelHalfHeight is the smallest bounds side divided by 2*slicesPerAxis, e.g. bounds
		// 2x1x4 with 2 slices gives 1/4 = 0.25.
		if (thisBounds.size.x < thisBounds.size.y) 
		{
			voxelHalfHeight = thisBounds.size.x;
		} else 
		{
			voxelHalfHeight = thisBounds.size.y;
		}
		
		if (thisBounds.size.z < voxelHalfHeight) 
		{
			voxelHalfHeight = thisBounds.size.z;
		}
		voxelHalfHeight /= (slicesPerAxis*2);

		if (GetComponent<Rigidbody>() == null)       //если нет Rigidbody
		{
			gameObject.AddComponent<Rigidbody>();
		}

		// The extents term is multiplied by zero, so the centre of mass is just the bounds centre
		// in local space.
		GetComponent<Rigidbody>().centerOfMass = new Vector3(0f, -thisBounds.extents.y * 0f, 0) + 
			transform.InverseTransformPoint(thisBounds.center);

		voxels = SliceIntoVoxels(isMeshCollider && isConcave);     //мировые координаты вокселей корабля

		transform.rotation = currAngle;
		transform.position = currPosition;
		 
		// Volume and force are computed once here, so the density growth in Update never changes
		// the buoyant force.
		float volumeOfObject = GetComponent<Rigidbody>().mass / density;
		// Merges the closest pairs down to voxelsLimit. With the default 2 slices (8 voxels) and a
		// limit of 16 nothing is merged; 3 slices gives 27 voxels, welded to 16.
		WeldPoints(voxels, voxelsLimit);
		
		float f = WATER_DENSITY * Mathf.Abs(Physics.gravity.y) * volumeOfObject;
		// The force is split evenly over the welded count, e.g. mass 500, density 500: volume 1, f
		// = 1000*9.81*1 = 9810, so 8 voxels get 1226.25 each.
		localArchimedesForce = new Vector3(0f, f, 0) / voxels.Count;

		isHooked = false;
		isTrap = false;
		onIsland = false;

		_rigidbody = gameObject.GetComponent<Rigidbody>();
		// AutoHook is read only once, so changing the menu toggle affects only floats that start
		// afterwards.
		if (ProtectedPrefs.GetInt("AutoHook") > 0)
			autoHook = true;
		else
			autoHook = false;
	}

	void OnCollisionEnter(Collision other)
	{
		if (itHook)
		{
			if (other.transform.gameObject.layer == 4 || other.transform.gameObject.layer == 9 || other.transform.gameObject.layer == 13) 
			{
				// A hook only catches on these layers while below y 0.3.
				if(transform.position.y < 0.3f)
				{
					isHooked = true;  
					gameObject.tag = "Hook";            //добавляем предмет по тегу, потому что на крючок можно насадить только один предмет
					speed = 5;
				}
			}

			if (other.transform.tag == "Player" || other.transform.gameObject.layer == 9)
			{
				// Kinematic trigger so the hook stops colliding physically while it is pulled in.
				GetComponent<Collider>().isTrigger = true;
				GetComponent<Rigidbody>().isKinematic = true;
				isHooked = true;  
				gameObject.tag = "Hook";            //добавляем предмет по тегу, потому что на крючок можно насадить только один предмет
				speed = 5;
			}
		}
		else if(!itBomb)
		{
			if (other.transform.tag == "Hook") 
			{
				// An item touching the hook rides it as a child with its own Float disabled; it is
				// destroyed together with the hook.
				GetComponent<Rigidbody>().isKinematic = true;
				transform.parent = other.transform;
				transform.localPosition = new Vector3(-0.1f, 0, 0);
				GetComponent<Collider>().isTrigger = true;
				GetComponent<Float>().enabled = false;
			}
			else if (other.transform.tag == "Trap") 
			{
				isTrap = true;
			}
			else if (other.transform.tag == "Island")
			{
				onIsland = true;
			}
		}
	}

	void OnCollisionExit(Collision other)
	{
		if (other.transform.tag == "Trap") 
		{
			isTrap = false;
		}
		else if (other.transform.tag == "Island")
		{
			onIsland = false;
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	void Update()
	{
		// Trapped or landed items neither age nor move.
		if(!isTrap && !onIsland)
		{
			if (timeToLive < lifeTime) 
			{
				timeToLive += Time.deltaTime;
				// Density only rises during the first half of lifeTime. Hooks never expire by
				// time.
				if(timeToLive < lifeTime/2)
				{
					density += Time.deltaTime;				
				}
			}
			else if(!itHook)
			{
				Destroy(gameObject);
			}

			if (!isHooked)
			{
				// Free items drift toward -X and -Z at speed units per second.
				_rigidbody.position =
						Vector3.MoveTowards(transform.position, transform.position - new Vector3(5, 0, 5), speed * Time.deltaTime);
			}
			else if(!itBomb) 
			{
				// Auto mode uses speed (5 once hooked). Manual mode uses the static hookSpeed
				// shared by every Float; at 0 a hooked item stays put.
				if (autoHook)
				{
					_rigidbody.position =
						Vector3.MoveTowards(transform.position, tPlayer.position, speed * Time.deltaTime);
				}
				else
				{
					_rigidbody.position =
						Vector3.MoveTowards(transform.position, tPlayer.position, hookSpeed * Time.deltaTime);
				}
				if (itHook && Vector3.Distance(transform.position, tPlayer.position) < 0.5f)
				{
					Destroy(gameObject);
				}	
			}
		}
    }

    /// <summary>
    /// Returns slicesPerAxis cubed cell centres in local space. In concave mode only the centres
    /// inside the mesh are kept, and it falls back to the bounds centre if none remain.
    /// </summary>
    private List<Vector3> SliceIntoVoxels(bool concave)
    {

		List<Vector3> cachedVoxels = new List<Vector3>(slicesPerAxis*slicesPerAxis*slicesPerAxis);
        if (concave) //активируется для анализа конкретных вокселей, для каждого куска плота, параметр isConcave в Inspector
        {
            //если это мешколлайдер колайдер И если этот коллайдер "outcave"
			MeshCollider collider = GetComponent<MeshCollider>();
			bool useConvex = collider.convex;
            // Convex is switched off so raycasts test the mesh itself; the previous setting is
            // restored after the loop.
            collider.convex = false;

            Bounds bounds = GetComponent<Collider>().bounds; //выделяем коллайдер текущего куска            

			for (int i = 0; i < slicesPerAxis; i++)
			{
				for (int j = 0; j < slicesPerAxis; j++)
				{
					for (int k = 0; k < slicesPerAxis; k++)
					{
						// Cell centre, e.g. min.x 0, size 2, 2 slices gives 0.5 and 1.5.
						float x = bounds.min.x + (bounds.size.x / slicesPerAxis) * (0.5f + i);
						float y = bounds.min.y + (bounds.size.y / slicesPerAxis) * (0.5f + j);
						float z = bounds.min.z + (bounds.size.z / slicesPerAxis) * (0.5f + k);

						Vector3 voxel = transform.InverseTransformPoint(new Vector3(x, y, z)); 

						if (PointIsInsideMeshCollider(collider, voxel))
						{
							cachedVoxels.Add(voxel);
						}

					}
				}
			}
			
			if (cachedVoxels.Count == 0)
			{
				cachedVoxels.Add(bounds.center);
			}
			collider.convex = useConvex;
        }
        else //сработает, если кусок не является MeshCollider или не является outcave
        {
            //простой коллайдер  BoxCollider       
            Bounds bounds = GetComponent<Collider>().bounds;
			for (int i = 0; i < slicesPerAxis; i++)
			{
				for (int j = 0; j < slicesPerAxis; j++)
				{
					for (int k = 0; k < slicesPerAxis; k++)
					{
						float x = bounds.min.x + (bounds.size.x / slicesPerAxis) * (0.5f + i);
						float y = bounds.min.y + (bounds.size.y / slicesPerAxis) * (0.5f + j);
						float z = bounds.min.z + (bounds.size.z / slicesPerAxis) * (0.5f + k);

						Vector3 voxel = transform.InverseTransformPoint(new Vector3(x, y, z));
						cachedVoxels.Add(voxel);
					}
				}
			}
        }

        return cachedVoxels;
    }

    /// <summary>
    /// A point is inside only if rays from 1000 units away along all six axis directions each hit
    /// the collider before reaching it; a single miss rejects it.
    /// </summary>
    private static bool PointIsInsideMeshCollider(Collider c, Vector3 p)
	{
		Vector3[] directions = {Vector3.up, Vector3.down, Vector3.left,
            Vector3.right, Vector3.forward, Vector3.back};

		foreach (Vector3 dir in directions) //для каждого вокселя проверяем попадание лучом по координатам вокселя в коллайдер(с каждой стороны по своему)..
		{
			RaycastHit hit;
			if (!c.Raycast(new Ray(p - dir * 1000.0f, dir), out hit, 1000.0f)) //луч не может идти дальше 1000 единиц координат
            {
                return false;
			}
		}

        return true; //если все лучи попали в коллайдер, значит воксель внутри его и может продолжить существовать.. если нет, его нужно удалять
    }

    /// <summary>
    /// Brute-force search over all pairs; firstIndex is always less than secondIndex.
    /// </summary>
    private static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex)
	{
		float minDistance = float.MaxValue;
		float maxDistance = float.MinValue;
		firstIndex = 0;
		secondIndex = 1;
		for (int i = 0; i < list.Count - 1; i++)
		{
			for (int j = i + 1; j < list.Count; j++)
			{
				float distance = Vector3.Distance(list[i], list[j]);
				if (distance < minDistance)
				{
					minDistance = distance;
					firstIndex = i;
					secondIndex = j;
				}
				if (distance > maxDistance)
				{
					maxDistance = distance;
				}
			}
		}
	}

	private static void WeldPoints(IList<Vector3> list, int targetCount)
	{
		// Fewer than three points or a target below 2 leaves the list untouched.
		if (list.Count <= 2 || targetCount < 2)
		{
			return;
		}
		while (list.Count > targetCount)
		{
			int firstIndex;
			int secondIndex;
			FindClosestPoints(list, out firstIndex, out secondIndex);
			Vector3 midpoint = (list[firstIndex] + list[secondIndex]) * 0.5f;
			// The higher index is removed first so the lower index stays valid.
			list.RemoveAt(secondIndex);
			list.RemoveAt(firstIndex);
			list.Add(midpoint);
		}
	}


	float GetWaterLevel(float x, float z) 
	{
		// The sea is flat at y = 0 everywhere.
		return 0;
	}
	void FixedUpdate () 
	{
		if(!onIsland)
		{
			foreach (Vector3 localV in voxels)
			{
				Vector3 v = transform.TransformPoint(localV);
				float waterLevel = GetWaterLevel(v.x, v.z);
				
				// A voxel pushes only once its bottom (centre minus half height) is under water.
				if (v.y - voxelHalfHeight < waterLevel) 
				{
					// k is 0.5 with the centre at the surface, e.g. half height 0.25 and v.y -0.25
					// gives 0.25/0.5 + 0.5 = 1. The lift scales by sqrt(k), so k 0.25 gives half
					// the force.
					float k = (waterLevel - v.y) / (2 * voxelHalfHeight) + 0.5f;//отклонение от расчетной высоты вокселя, 
						//соотношение глубины погружения данного вокселя к высоте половины вокселя ((0)k(1))
					if (k > 1.0f) k = 1.0f;
					else if (k < 0.0f) k = 0.0f;

					//затухание, добавляется к результирующей силе
					Vector3 downForce = -GetComponent<Rigidbody>().GetPointVelocity(v) * DAMPFER * GetComponent<Rigidbody>().mass;
					
					//сила Архимеда
					Vector3 force = downForce + Mathf.Sqrt(k) * localArchimedesForce;
					GetComponent<Rigidbody>().AddForceAtPosition(force, v);
				}
			}
		}
	}
}
