using UnityEngine;

public enum MESSAGE_TYPE
{
    NONE,
    LEVEL_START,
    LEVEL_END,
    PLAYER_DIE,
    CAM_FADE_OUT,
    CAM_FADE_IN,
    CAM_SHAKE,
    RESET_PLAYER_TO_CHECKPOINT,
}

/// <summary>
/// A single struct for every message type. Which payload fields matter depends on msgType.
/// </summary>
public struct Message
{
    public MESSAGE_TYPE msgType;
    public int intValue;
    public float floatValue;
    public string stringValue;
    public Vector2 vector2Value;

    public GameObject go;
}

/// <summary>
/// Pairs a handler with the message types it receives.
/// </summary>
public struct MessageSubscriber
{
    public MESSAGE_TYPE[] msgTypes;
    public MessageHandler Handler;
}

/// <summary>
/// Hands each published message to the Handler of every subscriber whose msgTypes hold its type.
/// The subscribers are wired in the scene.
/// </summary>
public class MessageManager : MonoBehaviour
{
    public MessageSubscriber[] subscribers;

    public void Publish(Message message)
    {
        foreach (MessageSubscriber subscriber in subscribers)
        {
            if (System.Array.IndexOf(subscriber.msgTypes, message.msgType) >= 0)
            {
                subscriber.Handler.HandleMessage(message);
            }
        }
    }
}
