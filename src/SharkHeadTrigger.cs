using UnityEngine;

public class SharkHeadTrigger : MonoBehaviour
{
    /// <summary>
    /// Whether the shark's head may bite a raft block; a destroyed raft block clears it.
    /// </summary>
    public static bool canAttack;
}
