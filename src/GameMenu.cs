/*
 * Runs the in-game pause menu. Awake localizes the labels and loads the auto-hook flag and quality
 * level from ProtectedPrefs, and Start applies that quality and the fade-in. Escape or the button
 * handlers then pause, resume, cycle quality or leave for the main menu, and every exit from the
 * pause sets Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameMenu : MonoBehaviour
{
	public GameObject imageEffect;
	public GameObject pausePanel;
	public GameObject buttonsPanel;
	public Toggle hookAutoToggle;
	
	private Animator animator;

	public bool pause = false;
	
	public Text inventoryHeader;
	public Text continueButton;
	public Text mainmenuButton;
	public Text scoresButton;
	public Text sensetivity;
	public Text craftsHeader;
	public Text detailsButton;
	public Text toolsButton;
	public Text raftupButton;
	public Text hookHeader;
	public Text autoHookText;

	int qualityLevel;                      //уровень графики          

	void Awake ()
	{
		pausePanel.SetActive (false);
		buttonsPanel.SetActive (true);
		imageEffect.GetComponent<Image> ().enabled = true;
		animator = imageEffect.GetComponent<Animator> ();

		inventoryHeader.text = Localization.GetText ("Inventory");
		continueButton.text = Localization.GetText ("Continue");
		mainmenuButton.text = Localization.GetText ("MainMenu");
		sensetivity.text = Localization.GetText ("SensCamera");
		craftsHeader.text = Localization.GetText ("Crafts");
		detailsButton.text = Localization.GetText ("Details");
		toolsButton.text = Localization.GetText ("Tools");
		raftupButton.text = Localization.GetText ("RaftUp");
		autoHookText.text = Localization.GetText ("AutoHook");

		if (ProtectedPrefs.GetInt ("AutoHook") > 0)
			hookAutoToggle.isOn = true;
		else
			hookAutoToggle.isOn = false;

		// Quality level 2 is the default until QASetting stores a choice under QA.
		if (ProtectedPrefs.HasKey ("QA"))
			qualityLevel = ProtectedPrefs.GetInt ("QA");
		else
			qualityLevel = 2;
	}

	void Start ()
	{
		animator.SetFloat ("Direction", 1);
		animator.Play ("screenFade");
		pause = false;
		QualitySettings.SetQualityLevel (qualityLevel);
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;
			
		scoresButton.text = Localization.GetText ("QA") + qualityLevel;
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			print("暂停");
			SDKManager._instance.SetJudgmentNumberAds("pauseAds");
			PauseGame ();
		}
	}

	public void QASetting ()
	{
		// Steps by the active quality level. At 1 or 2, qualityLevel is incremented; at 3, it
		// wraps to 1. With the two in step, the cycle is 1, 2, 3, 1; at any other level,
		// qualityLevel is reapplied unchanged.
		if (QualitySettings.GetQualityLevel () == 1)
			qualityLevel++;
		else if (QualitySettings.GetQualityLevel () == 2)
			qualityLevel++;
		else if (QualitySettings.GetQualityLevel () == 3)
			qualityLevel = 1;

		QualitySettings.SetQualityLevel (qualityLevel);
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;
		scoresButton.text = Localization.GetText ("QA") + qualityLevel;

		ProtectedPrefs.SetInt ("QA", qualityLevel);
	}
	public void ContinueGame ()
	{
		Time.timeScale = 1f;
		pausePanel.SetActive (false);
		buttonsPanel.SetActive (true);
		pause = false;
	}

	public void PauseGame ()
	{
		pausePanel.SetActive (true);
		pause = true;
		buttonsPanel.SetActive (false);
		// A tiny nonzero scale, so time-driven code advances about a thousandth as fast rather
		// than freezing.
		Time.timeScale = 0.001f;
	}

	public void MainMenuGo ()
	{
		Time.timeScale = 1f;
		pausePanel.SetActive (false);
		animator.SetFloat ("Direction", -1);
		animator.Play ("screenFade");
		pause = false;
		// Time scale is restored first because it persists into the loaded scene.
		SceneManager.LoadScene (0);
	}

	public void OnValueChanged ()
	{
		// Float.Start reads this key, so the change applies to items that start afterwards.
		if (hookAutoToggle.isOn)
			ProtectedPrefs.SetInt ("AutoHook", 1);
		else
			ProtectedPrefs.SetInt ("AutoHook", 0);
	}

}
