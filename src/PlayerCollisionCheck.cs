using UnityEngine;

/// <summary>
/// Marks the bike's collision part; PlayerControl looks it up and keeps it.
/// </summary>
public class PlayerCollisionCheck : MonoBehaviour
{
}
