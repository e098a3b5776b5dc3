/*
 * Receives messages from MessageManager and, on RESET_PLAYER_TO_CHECKPOINT, moves the body to the
 * last checkpoint held by boundChecker's SetCheckPoint, resets both arm controllers and pauses
 * their input; other message types are only logged.
 */
using UnityEngine;

public class bodyMsgHandler : MessageHandler
{
    public GameObject boundChecker;
    public GameObject fistL;
    public GameObject fistR;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void HandleMessage(Message message)
    {
        Debug.LogWarning("RESET PLAYER POSITION");
        switch (message.msgType)
        {
            case MESSAGE_TYPE.RESET_PLAYER_TO_CHECKPOINT:
            Debug.LogWarning("RESET PLAYER POSITION");
            transform.position =  boundChecker.GetComponent<SetCheckPoint>().lastCheckPoint.transform.position;
            this.fistL.GetComponent<StickyArm>().controller.reset();
            this.fistR.GetComponent<StickyArm>().controller.reset();
            // Both arms ignore input for the next 100 FixedUpdate steps.
            this.fistL.GetComponent<StickyArm>().controller.stop_controller_nframes(100);
            this.fistR.GetComponent<StickyArm>().controller.stop_controller_nframes(100);
             
            break;
        }
    }
}
