using UnityEngine;

/// <summary>
/// The player's movement. The scripts only switch it off while skinning or unlocking, and on again after.
/// </summary>
public class FirstPersonController : MonoBehaviour
{
}
