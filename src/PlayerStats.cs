using UnityEngine;

/// <summary>
/// The player's health; animals bite it down.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    public float currentHealth = 100;
}
