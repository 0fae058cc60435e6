/*
 * Handles player actions aimed by a forward raycast from the raycast transform: cutting a dead
 * animal for meat and skin, picking a locked chest with an Unlocker, opening four doors in order
 * with an old key, and starting the engine at one quest step. All counts and door and quest state
 * are read and written through ProtectedPrefs, and Awake restores opened doors and effects from
 * those values. The knife and unlocker actions run as coroutines that fill a progress image,
 * disable the FirstPersonController until done, and switch AnimationManager states. Gained items
 * go to the inventory, and the inventory is then refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalCraft : MonoBehaviour {

	AnimationManager animationManager;
	Inventory inventoryManager;
	FirstPersonController fpc;

	[Header("Animal Hunting")]
	[SerializeField]
	GameObject buttonEngine;
	[SerializeField]
	GameObject buttonKey;
	[SerializeField]
	GameObject buttonUnlocker;
	[SerializeField]
	GameObject buttonKnife;
	[SerializeField]
	GameObject leftKnife, rightKnife;
	Image progressKnife;
	/// <summary>
	/// Blocks a second CutAnimal while one is running; it stays true for the whole coroutine.
	/// </summary>
	bool useKnife;
	int meatCount = 1;
	GameObject animal;
	[SerializeField]
	Transform raycast;

	[Header("Chest Unlocker")]
	GameObject chest;
	Image progressUnlocker;
	bool useUnlocker;
	[SerializeField]
	Animation door1, door2, door3, door4;
	[SerializeField]
	GameObject engineEffect, Cave1Eff, Cave2Eff, Cave3Eff;

	private void Awake()
	{
		animationManager = GetComponent<AnimationManager>();
		inventoryManager = GameObject.Find("GameController").GetComponent<Inventory>();
		progressKnife = buttonKnife.transform.GetChild(0).GetComponent<Image>();
		progressUnlocker = buttonUnlocker.transform.GetChild(0).GetComponent<Image>();
		fpc = GetComponent<FirstPersonController>();

		useKnife = false;
		useUnlocker = false;

		// Doors already marked as opened get their collider disabled and their opening animation
		// replayed, so they can be passed again.
		if (ProtectedPrefs.GetInt("Door1") == 1)
		{
			door1.transform.GetComponent<Collider>().enabled = false;
			door1.Play();
			Cave1Eff.SetActive(false);
			Cave2Eff.SetActive(false);
		}

		if (ProtectedPrefs.GetInt("Door2") == 1)
		{
			door2.transform.GetComponent<Collider>().enabled = false;
			door2.Play();
		}

		if (ProtectedPrefs.GetInt("Door3") == 1)
		{
			door3.transform.GetComponent<Collider>().enabled = false;
			door3.Play();
			Cave3Eff.SetActive(false);
		}

		if (ProtectedPrefs.GetInt("Door4") == 1)
		{
			door4.transform.GetComponent<Collider>().enabled = false;
			door4.Play();
		}

		// 28 is the value EngineStart writes, so a started engine shows its effect again.
		if (ProtectedPrefs.GetInt("Quest") == 28)
		{
			engineEffect.SetActive(true);
		}
	}

	/// <summary>
	/// Only an object tagged EnemyDeath within 10 units starts cutting. That object must carry
	/// AnimalAI, because its dropCount is read here.
	/// </summary>
	public void UseKnife()
	{
		if (!useKnife)
		{
			animal = null;
			meatCount = 1;

			RaycastHit hit;
			if (Physics.Raycast(raycast.position, raycast.forward, out hit, 10) && hit.transform != transform && hit.transform.tag == "EnemyDeath")
			{
				if (hit.transform.GetComponent<AnimalAI>().dropCount == 2)
					meatCount = 2;

				progressKnife.fillAmount = 0;
				leftKnife.SetActive(true);
				rightKnife.SetActive(true);
				fpc.enabled = false;
				animal = hit.transform.gameObject;
				StartCoroutine(CutAnimal());
			}
		}
	}

	/// <summary>
	/// Adds 0.05 every 0.2 s and checks after each wait, so it ends after about 19 to 20 steps,
	/// roughly 4 s.
	/// </summary>
	System.Collections.IEnumerator CutAnimal()
	{
		useKnife = true;
		while (useKnife)
		{
			animationManager.animationState = new AnimationManager.AnimationHandle(animationManager.Knife);
			progressKnife.fillAmount += 0.05f;
			yield return new WaitForSeconds(0.2f);
			if (progressKnife.fillAmount >= 0.95f)
			{
				useKnife = false;
				GetResource(meatCount);
				leftKnife.SetActive(false);
				rightKnife.SetActive(false);
				buttonKnife.SetActive(false);
				fpc.enabled = true;
				animationManager.animationState = new AnimationManager.AnimationHandle(animationManager.Idle);
				progressKnife.fillAmount = 0;
			}
		}
		yield break;
	}

	/// <summary>
	/// An inventory entry is created only when the stored count is not positive; after that only
	/// the number rises. Example: AnimalMeat 3 and _count 2 become 5 with no new entry. If
	/// AddNewToItemsPanel returns false, the item goes to the inventory instead.
	/// </summary>
	void GetResource(int _count)
	{
		if (ProtectedPrefs.GetInt("AnimalMeat") > 0)
		{
			ProtectedPrefs.SetInt("AnimalMeat", ProtectedPrefs.GetInt("AnimalMeat")+_count);
		}
		else
		{
			ProtectedPrefs.SetInt("AnimalMeat", _count);

			if (!inventoryManager.AddNewToItemsPanel(72, _count))
				inventoryManager.AddNewItemInInventory(72, _count);
		}

		if (ProtectedPrefs.GetInt("AnimalSkin") > 0)
		{
			ProtectedPrefs.SetInt("AnimalSkin", ProtectedPrefs.GetInt("AnimalSkin")+ _count);
		}
		else
		{
			ProtectedPrefs.SetInt("AnimalSkin", _count);

			if (!inventoryManager.AddNewToItemsPanel(74, _count))
				inventoryManager.AddNewItemInInventory(74, _count);
		}

		MessageArray.message.Add("+" + _count + " " + Localization.GetText("MEAT"));
		MessageArray.message.Add("+" + _count + " " + Localization.GetText("SKIN"));

		inventoryManager.dHandlerUpdate();
		
		// Removes the cut carcass after 1 s.
		if(animal != null)
			Destroy(animal, 1f);
	}

    /// <summary>
    /// Only LockChest and KeyChest targets qualify, and at least one Unlocker must be held.
    /// </summary>
    public void UseUnlocker()
    {
        RaycastHit hit;
        if (!useUnlocker && ProtectedPrefs.GetInt("Unlocker")>0 && Physics.Raycast(raycast.position, raycast.forward, out hit, 10) && hit.transform != transform)
        {
			chest = null;
			if (hit.transform.tag == "LockChest" || hit.transform.tag == "KeyChest")
			{
				progressUnlocker.fillAmount = 0;
				fpc.enabled = false;
				StartCoroutine(Unlocking(hit.transform.tag));
				chest = hit.transform.gameObject;
			}
		}
	}

	System.Collections.IEnumerator Unlocking(string tag)
	{
		useUnlocker = true;
		// One Unlocker is spent as soon as unlocking starts, whatever the chest holds.
		ProtectedPrefs.SetInt("Unlocker", ProtectedPrefs.GetInt("Unlocker") - 1);

		while (useUnlocker)
		{
			animationManager.animationState = new AnimationManager.AnimationHandle(animationManager.Knife);
			progressUnlocker.fillAmount += 0.05f;
			yield return new WaitForSeconds(0.2f);
			if (progressUnlocker.fillAmount >= 0.95f)
			{
				useUnlocker = false;
				// Only a KeyChest yields a key; a LockChest reports an empty chest.
				if (tag == "KeyChest")
				{
					GetKey(1);
					Cave1Eff.SetActive(false);
				}
				else
				{
					MessageArray.message.Add(Localization.GetText("CHESTEMPTY"));
				}

				buttonUnlocker.SetActive(false);
				fpc.enabled = true;
				animationManager.animationState = new AnimationManager.AnimationHandle(animationManager.Idle);
				progressUnlocker.fillAmount = 0;
				if (chest != null)
					Destroy(chest, 0.5f);
			}
		}
		inventoryManager.dHandlerUpdate();
		yield break;
	}

	/// <summary>
	/// With a key already held, the count is set to 1 and no entry is added, so at most one old key
	/// is kept.
	/// </summary>
	void GetKey(int _count)
	{
		if (ProtectedPrefs.GetInt("OldKey") > 0)
		{
			ProtectedPrefs.SetInt("OldKey", 1);
			MessageArray.message.Add(Localization.GetText("HaveOne"));
		}
		else
		{
			ProtectedPrefs.SetInt("OldKey", _count);

			if (!inventoryManager.AddNewToItemsPanel(109, _count))
				inventoryManager.AddNewItemInInventory(109, _count);

			MessageArray.message.Add("+" + _count + " " + Localization.GetText("OLDKEY"));
		}
	}

	/// <summary>
	/// Doors open strictly in order: Door2 needs Door1, Door3 needs Door2, and Door4 needs Door3. A
	/// wrong order or an already opened door reports NOKEY and keeps the key.
	/// </summary>
	public void OpenDoor()
	{
		RaycastHit hit;
		if (ProtectedPrefs.GetInt("OldKey") > 0 && Physics.Raycast(raycast.position, raycast.forward, out hit, 10) && hit.transform != transform && hit.transform.tag.Contains("Door"))
		{
			if (ProtectedPrefs.GetInt("Door1") != 1 && hit.transform.tag == "Door1")
			{
				ProtectedPrefs.SetInt("Door1", 1);
				Cave2Eff.SetActive(false);
				Cave3Eff.SetActive(true);
			}
			else if (ProtectedPrefs.GetInt("Door2") != 1 && hit.transform.tag == "Door2" && ProtectedPrefs.GetInt("Door1") == 1)
			{
				ProtectedPrefs.SetInt("Door2", 1);
			}
			else if (ProtectedPrefs.GetInt("Door3") != 1 && hit.transform.tag == "Door3" && ProtectedPrefs.GetInt("Door2") == 1)
			{
				ProtectedPrefs.SetInt("Door3", 1);
				Cave3Eff.SetActive(false);
			}
			else if (ProtectedPrefs.GetInt("Door4") != 1 && hit.transform.tag == "Door4" && ProtectedPrefs.GetInt("Door3") == 1)
			{
				ProtectedPrefs.SetInt("Door4", 1);
				Cave3Eff.SetActive(true);
			}
			else
			{
				MessageArray.message.Add(Localization.GetText("NOKEY"));
				return;
			}

			AudiosManager.instance.PlayingSound("Door");
			hit.transform.gameObject.GetComponent<Animation>().Play();
			hit.transform.GetComponent<Collider>().enabled = false;
			
			// Each opened door uses up the key: OldKey goes back to 0 and the key button is
			// hidden.
			ProtectedPrefs.SetInt("OldKey", 0);
			buttonKey.SetActive(false);
			inventoryManager.dHandlerUpdate();
		}
	}

	/// <summary>
	/// Runs only at quest step 27. It moves Quest to 28 and NeedQuest to 29, so later calls do
	/// nothing.
	/// </summary>
	public void EngineStart()
	{
		if (ProtectedPrefs.GetInt("Quest") == 27)
		{
			print("插入广告游戏结束胜利");
			SDKManager._instance.DirectCallAds(0);

			ProtectedPrefs.SetInt("Quest", 28);
			ProtectedPrefs.SetInt("NeedQuest", 29);
			engineEffect.SetActive(true);
			buttonEngine.SetActive(false);
		}
	}
}
