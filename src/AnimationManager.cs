/*
 * Other scripts point animationState at Knife, Idle or nothing, and each Update calls it. PlayOnce
 * starts a clip only when it is not already playing, so a state held across frames does not
 * restart its clip.
 */
using UnityEngine;

/// <summary>
/// On the player: each frame plays whatever animationState points at.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    public delegate void AnimationHandle();
    public AnimationHandle animationState;

    Animation anim;

    void Awake()
    {
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        if (animationState != null)
        {
            animationState();
        }
    }

    public void Knife()
    {
        PlayOnce("Knife");
    }

    public void Idle()
    {
        PlayOnce("Idle");
    }

    void PlayOnce(string clip)
    {
        if (!anim.IsPlaying(clip))
        {
            anim.Play(clip);
        }
    }
}
