using UnityEngine;

/// <summary>
/// Plays the game's sounds by name on its AudioSource.
/// </summary>
public class AudiosManager : MonoBehaviour
{
    public static AudiosManager instance;
    public AudioClip[] clips;

    AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlayingSound(string name)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip.name == name)
            {
                source.PlayOneShot(clip);
                return;
            }
        }
    }
}
