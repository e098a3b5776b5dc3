/*
 * Finite state machine for one sticky arm: holding the key spins the fist around the body,
 * releasing launches it outward, and it then either hooks a wall or retracts to its idle spot.
 * GetInput runs once per physics step, turning key events into a NextAction through StateTransit
 * and carrying it out through DoAction. While move_locked is set, input is ignored and the stored
 * action repeats, which is how extension and retraction run to completion. StickyArm fills the
 * fields and calls hook_wall on a wall hit; bodyMsgHandler calls reset and
 * stop_controller_nframes.
 */
using UnityEngine;

/// <summary>
/// State kept across steps: the current state, the action to repeat, and whether input is locked
/// while a move runs.
/// </summary>
public struct ArmFSM
{
    public KeyCode side;
    public bool move_locked;
    public int lock_countdown;
    public ArmState state;
    public NextAction action;
    public Ray2D r;
}

public enum ArmState
{
    IDLE = 0,

    SPINNING = 1,

    EXTENDING = 2,

    UNEXTENDING = 3,

    ATTACHED = 4,
}

public enum NextAction
{
    NONE = 0,
    
    SPIN_ARM = 1,

    EXTEND_ARM = 2,

    UNEXTEND_ARM = 3,

    HOOK_ARM = 4,

    STAY_ATTACHED = 5,

    DETACH_ARM = 6
}

public enum UserInputEvent
{
    NONE = 0,

    DOWN = 1,

    PRESSING = 2,

    UP = 3
}

public class StickyArmController 
{

    /// <summary>
    /// Seconds after a retraction starts during which releasing the key while spinning cancels the
    /// launch.
    /// </summary>
    private const float cancelableDuration = 0.5f;
    
    public ArmFSM armFSM = new ArmFSM();
    public KeyCode armControl;
    public int armID = 0;
    public float ExtendingSpeed = 0;
    public float UnextendingSpeed =  0;
    
    public float SpinningSpeed = 0 ;
    public GameObject attachedObject = null;
    public Vector3 hookPositionRelativeToAttachedObject = new Vector3();

    public GameObject body = null;

    public GameObject fist = null;

    public Vector3 fistIdlePositionRelativeToBody;

    /// <summary>
    /// Set during retraction while the key is held, so the arm goes straight back to spinning when
    /// it reaches idle.
    /// </summary>
    private bool keepPressing = false;
    public Vector2 hookPoint = Vector2.zero;
    private int lock_time = 0;

    private Vector2 ZEROV = Vector2.zero;
    private Vector3 AXIS_Z = new Vector3(0, 0, 1);
    
    public Quaternion defaultRotation ;

    public float MaxExtensionDistance;
    public float MinExtensionDistance;

    /// <summary>
    /// Time.time when the last retraction began, compared with cancelableDuration in StateTransit.
    /// </summary>
    private float unextendStartTime;

    /// <summary>
    /// Used for checkpoint resets. Like DetachArm, it removes only this arm's SpringJoint2D, the one
    /// matching armID, so two arms resetting in the same frame remove both.
    /// </summary>
    public void reset()
    {
        keepPressing = false;

        armFSM.lock_countdown = 100;
        armFSM.move_locked = false;
        armFSM.state = ArmState.IDLE;
        armFSM.action = NextAction.NONE;
        armFSM.r.direction.Set(0 ,0);
        armFSM.r.origin.Set(0 ,0);
        
        MonoBehaviour.Destroy( System.Array.Find(body.GetComponents<SpringJoint2D>(), joint => joint.GetInstanceID() == armID));
        this.fist.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        // The body is stopped so it keeps none of its earlier motion at the checkpoint.
        body.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        body.GetComponent<Rigidbody2D>().angularVelocity = 0;
        
        SetFistColliderInteractive(false);
        ResetFistPosition();
    }
    public void stop_controller_nframes(int nframes)
    {
        // Counts GetInput calls, which StickyArm makes once per FixedUpdate.
        this.lock_time = nframes;
    }
    
    /// <summary>
    /// The HOOK_ARM action runs on the next step because move_locked is still set from extension;
    /// HookArm then unlocks input.
    /// </summary>
    public void hook_wall(GameObject collider_go)
    {
        this.armFSM.state = ArmState.ATTACHED;
        this.armFSM.action = NextAction.HOOK_ARM;
    }

    public void GetInput()
    {
        // Each paused call uses up one step and skips everything else.
        if(this.lock_time>0)
        {
            this.lock_time--;
            return;
        }
        if(this.armFSM.move_locked)
        {
            // 状态锁定时，在每次物理调用间隔返回
            DoAction(armFSM.action);
            return;
        }
    
        if( Input.GetKeyDown(armControl))
        {
            this.armFSM.action = StateTransit(this.armFSM.state, UserInputEvent.DOWN);
            DoAction(this.armFSM.action);
        }
        else if (Input.GetKey(armControl))
        {
            this.armFSM.action = StateTransit(this.armFSM.state, UserInputEvent.PRESSING);
            DoAction(this.armFSM.action);
        }
        else if (Input.GetKeyUp(armControl))
        {
            this.armFSM.action = StateTransit(this.armFSM.state, UserInputEvent.UP);
            DoAction(this.armFSM.action);
        }
        else 
        {
            // With no key event this step, a spinning arm is launched as if released; any other
            // state repeats its stored action, so an attached arm keeps following its hook and an
            // idle arm stays at its idle spot.
            if(armFSM.state == ArmState.SPINNING)
            {

                this.armFSM.state = ArmState.EXTENDING;
                this.armFSM.action = NextAction.EXTEND_ARM;
            }
            DoAction(this.armFSM.action);
        }
    }

    /// <summary>
    /// 手臂相关的状态转移
    /// </summary>
    private NextAction StateTransit(ArmState state, UserInputEvent evt)
    {
        // Only IDLE, SPINNING and ATTACHED react to the event; EXTENDING and UNEXTENDING keep
        // their action whatever the key does, and unhandled cases return NONE with the state
        // unchanged.
        switch(state)
        {
            case ArmState.IDLE:
                Debug.Log("IDLE");
                if(evt == UserInputEvent.DOWN)
                {
                    this.armFSM.state = ArmState.SPINNING;
                    return NextAction.SPIN_ARM;
                }
                else if (evt == UserInputEvent.PRESSING )
                {
                    this.armFSM.state = ArmState.SPINNING;
                    return NextAction.SPIN_ARM;
                    
                }
                else if(evt == UserInputEvent.UP)
                {
                    Debug.Log("11111111111111111111");

                }
                break;
            case ArmState.SPINNING:
                {
                    Debug.Log("SPINNING");
                }
                if(evt == UserInputEvent.UP)
                {
                    // Retraction began at t=10.0 and release at t=10.3 gives 0.3 < 0.5, so the arm
                    // goes IDLE instead of extending.
                    if(Time.time - unextendStartTime < cancelableDuration)
                    {
                        Debug.LogWarning("Cancel Extending Sucess");
                        this.armFSM.state = ArmState.IDLE;
                        keepPressing =false;
                        return NextAction.NONE;
                    }
                    {
                        this.armFSM.state = ArmState.EXTENDING;
                        return NextAction.EXTEND_ARM;
                    }
                    
                    
                }
                else if (evt == UserInputEvent.PRESSING )
                {
                    this.armFSM.state = ArmState.SPINNING;
                    return NextAction.SPIN_ARM;
                    
                }
                break;
            case ArmState.EXTENDING:
                Debug.Log("EXTENDING");
                return NextAction.EXTEND_ARM;
            case ArmState.UNEXTENDING:
                Debug.LogWarning("UNEXTENDING");
                return NextAction.UNEXTEND_ARM;

            case ArmState.ATTACHED:
                Debug.Log("ATTACHED");
                // Any key event while attached detaches, and DetachArm then starts the retraction.
                if(evt == UserInputEvent.DOWN)
                {
                    this.armFSM.state = ArmState.IDLE;
                    return NextAction.DETACH_ARM;
                }
                else if(evt == UserInputEvent.UP)
                {
                    this.armFSM.state = ArmState.IDLE;
                    return NextAction.DETACH_ARM;
                }
                else if (evt == UserInputEvent.PRESSING)
                {
                    this.armFSM.state = ArmState.IDLE;
                    return NextAction.DETACH_ARM;
                }
                break;
            default:
                break;
        }
        return NextAction.NONE;
    }

    private void DoAction(NextAction action)
    {
        switch(action)
        {
            case NextAction.EXTEND_ARM:
                ExtendArm();
                break;
            case NextAction.SPIN_ARM:
                SpinArm();
                break;
            case NextAction.HOOK_ARM:
                HookArm();
                break;
            case NextAction.DETACH_ARM:
                DetachArm();
                break;
            case NextAction.UNEXTEND_ARM:
                UnExtendArm();
                break;
            case NextAction.STAY_ATTACHED:
                StayAttached();
                break;
            // NONE and any unlisted action put the fist back at its idle spot.
            case NextAction.NONE:
            default:
                ResetFistPosition();
                break;
        }
    }

    /// <summary>
    /// The collider is on and the body dynamic only while extending, so only then can
    /// OnCollisionEnter2D fire.
    /// </summary>
    private void SetFistColliderInteractive(bool on)
    {
        if(on)
        {
            fist.GetComponent<Collider2D>().enabled = true;
            fist.GetComponent<Rigidbody2D>().isKinematic = false;
        }
        else
        {
            fist.GetComponent<Collider2D>().enabled = false;
            fist.GetComponent<Rigidbody2D>().isKinematic = true;
           
        }
    }

    private void ExtendArm()
    {
        SetFistColliderInteractive(true);
        Debug.Log("Extending left arm");
        // r is a local copy, so nothing written to it is kept; while armFSM.r has a zero direction
        // the ray is taken from the current body-to-fist line.
        Ray2D r = this.armFSM.r;

        if(r.direction == ZEROV)
        {
            r.origin = body.transform.position;
            r.direction = fist.transform.position - body.transform.position ;
        }

        float currentDistance = Vector2.Distance(fist.transform.position , body.transform.position);
        if(currentDistance < MaxExtensionDistance)
        {
            Rigidbody2D rb = fist.GetComponent<Rigidbody2D>();
            // Ray2D normalizes its direction, so the fist goes one step beyond its current
            // distance: at speed 150 and a 0.02 s step it moves out 3 units.
            Vector2 nextPosition = r.GetPoint(currentDistance + this.ExtendingSpeed * Time.fixedDeltaTime);
             rb.MovePosition(nextPosition);

            // Locking makes GetInput repeat EXTEND_ARM until max distance or a wall hit.
            this.armFSM.move_locked = true;
            this.armFSM.state = ArmState.EXTENDING;
            this.armFSM.action = NextAction.EXTEND_ARM;
            Debug.DrawLine(fist.transform.position , body.transform.position , Color.red);
        }
        else
        {
            // At MaxExtensionDistance the arm turns to retraction and records its start time,
            // which opens the cancel window.
            this.armFSM.state = ArmState.UNEXTENDING;
            this.armFSM.action = NextAction.UNEXTEND_ARM;
            this.armFSM.r.origin.Set(0, 0);
            this.armFSM.r.direction.Set(0, 0);
            this.armFSM.move_locked = true;
            this.unextendStartTime = Time.time;
        }
    }

    private void UnExtendArm()
    {
        Debug.Log("UnExtending left arm");
        Ray2D r = this.armFSM.r;

        SetFistColliderInteractive(false);

        Vector2 idlePosition = body.transform.position + this.fistIdlePositionRelativeToBody;
        if(r.origin == ZEROV)
        {
            r.origin = fist.transform.position;
            r.direction = idlePosition - (Vector2)fist.transform.position;
        }

        float currentDistance =  Vector2.Distance(idlePosition , fist.transform.position)  ;
        // Each step moves the fist toward idle by UnextendingSpeed times the step, 6 units at 300
        // and 0.02 s; once within that distance the arm becomes IDLE without a last move, and the
        // next NONE action snaps it home.
        if(currentDistance > this.UnextendingSpeed * Time.fixedDeltaTime)
        {
            fist.transform.position = r.GetPoint(this.UnextendingSpeed * Time.fixedDeltaTime);
            
            this.armFSM.move_locked = true;
            this.armFSM.state = ArmState.UNEXTENDING;
            this.armFSM.action = NextAction.UNEXTEND_ARM;
            hookPoint.Set(0 ,0);
            keepPressing = false;
            // Read every step, so only the key state in the last moving step decides keepPressing.
            if( Input.GetKey(armControl))
            {
                keepPressing = true;
            }
        }
        else
        {
            
            // 复位状态
            this.armFSM.action = NextAction.NONE;
            this.armFSM.move_locked = false;
            this.armFSM.state = ArmState.IDLE;
            this.armFSM.r.origin.Set(0, 0);
            this.armFSM.r.direction.Set(0, 0);

            fist.transform.rotation = this.defaultRotation;

            // 检查上一次的状态
            if(keepPressing)
            {
                Debug.LogWarning(keepPressing);
                ResetFistPosition();
                this.armFSM.state = ArmState.SPINNING;
                this.armFSM.action = NextAction.SPIN_ARM;
                keepPressing =false;
            }
           
        }
    }

    private void SpinArm()
    {
        Debug.Log("Spin left arm");
        SetFistColliderInteractive(false);
        // Rotate takes degrees, so speed 200 at a 0.02 s step turns the fist 4 degrees; it is then
        // placed along its own right axis at the idle-offset distance from the body, so it circles
        // the body.
        fist.transform.Rotate(AXIS_Z, SpinningSpeed * Time.fixedDeltaTime);
        Ray2D r = new Ray2D();
        r.origin = body.transform.position;
        r.direction = fist.transform.right;
        fist.transform.position = r.GetPoint(this.fistIdlePositionRelativeToBody.magnitude);
    }

    private void HookArm()
    {
        Debug.LogWarning("Hook left arm");
        // Unlocking lets the next key event detach; on steps with no key event STAY_ATTACHED
        // repeats.
        this.armFSM.move_locked = false;
        this.armFSM.state = ArmState.ATTACHED;
        this.armFSM.action = NextAction.STAY_ATTACHED;
    }

    private void StayAttached()
    {

         // The stored local hook point is turned back into world space each step, keeping the fist
         // pinned to the attached object.
         fist.transform.position =
         this.attachedObject.transform.TransformPoint(this.hookPositionRelativeToAttachedObject);
        Debug.Log("whie");
        Debug.Log(fist.transform.position);

    }

    private void DetachArm()
    {
        // Only the joint whose instance ID equals armID is destroyed; the other arm's joint stays.
        SpringJoint2D[] springJoints = body.GetComponents<SpringJoint2D> ();
        foreach(var joint in springJoints)
        {
            Debug.Log(armID);
            if(joint.GetInstanceID() == armID)
            {
                MonoBehaviour.Destroy(joint);
        
            }

        }

        this.fist.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        // The second assignment is the one kept: position is released and only rotation stays
        // frozen.
        this.fist.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        // As at max extension, this opens the cancel window, and retraction begins in this same
        // step.
        unextendStartTime = Time.time;
        UnExtendArm();
    }


    private void ResetFistPosition()
    {
        SetFistColliderInteractive(false);
        fist.transform.position = body.transform.position + this.fistIdlePositionRelativeToBody;
        Debug.Log("reset");
    }

   
}
