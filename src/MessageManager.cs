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
