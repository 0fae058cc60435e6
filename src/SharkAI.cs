using UnityEngine;

public class SharkAI : MonoBehaviour
{
    /// <summary>
    /// Whether the shark is attacking the raft; a destroyed raft block clears it.
    /// </summary>
    public static bool isAttack;
}
