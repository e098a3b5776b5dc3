using UnityEngine;

/// <summary>
/// Base of every script that a MessageManager hands messages to.
/// </summary>
public abstract class MessageHandler : MonoBehaviour
{
    public abstract void HandleMessage(Message message);
}
