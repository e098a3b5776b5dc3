using UnityEngine;

/// <summary>
/// Holds the checkpoint that RESET_PLAYER_TO_CHECKPOINT sends the player back to. Set in the scene.
/// </summary>
public class SetCheckPoint : MonoBehaviour
{
    public GameObject lastCheckPoint;
}
