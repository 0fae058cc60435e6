/*
 * Each time the object is enabled, applies the stored BgMusic, GameSounds and GameShake values as
 * the volumes of the three AudioSources.
 */
using UnityEngine;

public class GetSoundCtrl : MonoBehaviour
{
    public AudioSource playerAuSo;
    public AudioSource sharkBit;
    public AudioSource bgMusic;

    private void OnEnable()
    {
        bgMusic.volume = ProtectedPrefs.GetFloat("BgMusic");
        playerAuSo.volume = ProtectedPrefs.GetFloat("GameSounds");
        sharkBit.volume = ProtectedPrefs.GetFloat("GameShake");
    }
}
