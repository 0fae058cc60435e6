/*
 * Drives on/off switches for background music, sounds and shake. It stores 0 or 1 floats in
 * ProtectedPrefs under BgMusic, GameSounds and GameShake, and shows one button of the offBut/onBut
 * pair. Only the music switch changes a live volume, on the AudioSource found by name;
 * GetSoundCtrl applies the stored values as volumes when it is enabled. Every handler uses the
 * same button pair, so one component serves one switch.
 */
using UnityEngine;

public class SetMusicCtrl : MonoBehaviour
{
    private AudioSource bgauso;
    public GameObject offBut;
    public GameObject onBut;
    private void Awake()
    {
        // Needs a scene object named exactly "Audio Source" that has an AudioSource; otherwise
        // Find returns null and this line throws.
        bgauso = GameObject.Find("Audio Source").GetComponent<AudioSource>();
        Initi();
    }

    public void Initi()
    {
        // Only the music state is restored. A missing key counts as on, and any stored value other
        // than exactly 1 counts as off.
        if (ProtectedPrefs.HasKey("BgMusic"))
        {
            if (ProtectedPrefs.GetFloat("BgMusic") == 1)
            {
                bgauso.volume = 1;
                offBut.SetActive(false);
                onBut.SetActive(true);
            }
            else
            {
                bgauso.volume = 0;
                offBut.SetActive(true);
                onBut.SetActive(false);
            }
        }
        else
        {
            bgauso.volume = 1;
            offBut.SetActive(false);
            onBut.SetActive(true);

        }
    }
    public void OnSwitchMusicChanged(int index)
    {

        // Index 0 turns music on and stores 1, index 1 turns it off and stores 0, and any other
        // value does nothing.
        switch (index)
        {
            case 0:
                ProtectedPrefs.SetFloat("BgMusic", 1);
                bgauso.volume = 1;
                offBut.SetActive(false);
                onBut.SetActive(true);
                break;
            case 1:
                ProtectedPrefs.SetFloat("BgMusic", 0);
                bgauso.volume = 0;
                offBut.SetActive(true);
                onBut.SetActive(false);
                break;
            default:
                break;
        }

    }
    public void OnSwitchSoundChanged(int index)
    {

        // Here the stored value equals the index: 0 stores 0 and shows onBut, and 1 stores 1 and
        // shows offBut.
        switch (index)
        {
            case 0:
                ProtectedPrefs.SetFloat("GameSounds", 0);
                offBut.SetActive(false);
                onBut.SetActive(true);
                break;
            case 1:
                ProtectedPrefs.SetFloat("GameSounds", 1);
                offBut.SetActive(true);
                onBut.SetActive(false);
                break;
            default:
                break;
        }

    }
    public void OnSwitchShardeChanged(int index)
    {

        // Uses the same mapping as the sound switch; choosing 1 on Android also vibrates once
        // through SDKManager.
        switch (index)
        {
            case 0:
                ProtectedPrefs.SetFloat("GameShake", 0);
                offBut.SetActive(false);
                onBut.SetActive(true);
                break;
            case 1:
                ProtectedPrefs.SetFloat("GameShake", 1);
                if (Application.platform == RuntimePlatform.Android)
                {
                    SDKManager._instance.AndriodVibrator();
                }
                offBut.SetActive(true);
                onBut.SetActive(false);
                break;
            default:
                break;
        }

    }
}
