/*
 * Sets up a StickyArmController from inspector values, runs it once per physics step and turns a
 * wall hit during extension into a hook. Start copies the settings, FixedUpdate steps the
 * controller and mirrors its state into inspector fields, and OnCollisionEnter2D records the hook
 * point and joins body and fist with a spring joint.
 */
using UnityEngine;

public class StickyArm : MonoBehaviour
{
    public StickyArmController controller = new StickyArmController();
    public GameObject[] arm_component = null;
    public GameObject core = null;
    public KeyCode armControl = KeyCode.Z;
    public int armID;
    public GameObject attached_obj = null; 
    public Vector3 hookPointRelative ;
    public ArmState currentState;
    public NextAction currentAction;
    public float MaxExtensionDistance = 120f;
    public float MinExtensionDistance = 5f;
    public float ExtendingSpeed = 150f;
    public float UnextendingSpeed = 300f;
    public float SpinningSpeed = 200f;
    public Vector3 fistIdlePositionRelativeToBody;

    // Start is called before the first frame update
    void Start()
    {
        // The controller's fields default to zero, so these copies must be made before the first
        // FixedUpdate; armID starts as the inspector number and becomes a joint instance ID on the
        // first hook.
        controller.armID = this.armID;
        controller.body = core;
        controller.fist = this.gameObject;
        controller.fistIdlePositionRelativeToBody = fistIdlePositionRelativeToBody;
        controller.armControl = armControl;
        controller.MaxExtensionDistance = MaxExtensionDistance;
        controller.MinExtensionDistance = MinExtensionDistance;
        controller.ExtendingSpeed = ExtendingSpeed;
        controller.UnextendingSpeed = UnextendingSpeed;
        controller.SpinningSpeed = SpinningSpeed;
        
        controller.defaultRotation = this.gameObject.transform.rotation;

        Rigidbody2D fistbody = GetComponent<Rigidbody2D>();
        fistbody.freezeRotation = true;
    }

    void FixedUpdate()
    {
        // The fist takes the body's velocity before the controller step moves it.
        GetComponent<Rigidbody2D>().velocity = core.GetComponent<Rigidbody2D>().velocity;
        controller.GetInput();
        this.currentState = controller.armFSM.state;
        this.currentAction = controller.armFSM.action;
    }

    /// <summary>
    /// Returns the core's spring joint whose instance ID equals armID, or null when none matches,
    /// as before the first hook or after DetachArm destroyed it.
    /// </summary>
    SpringJoint2D FindSpringJointWithID(int instanceID)
    {
        SpringJoint2D[] springJoints = core.GetComponents<SpringJoint2D>();
        foreach (SpringJoint2D joint in springJoints)
        {
            if (joint.GetInstanceID() == instanceID)
            {
                return joint;
            }
        }
        return null;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.LogWarning("COLLISSION");
        Debug.LogWarning(coll.gameObject);
        GameObject collider = coll.gameObject;
        if (collider.tag == "wall" 
            && controller.armFSM.state == ArmState.EXTENDING
            )
        {
            controller.attachedObject = collider;
            controller.hook_wall(collider);
            // The first contact is stored in the wall's local space so StayAttached can follow the
            // wall if it moves or turns.
            controller.hookPositionRelativeToAttachedObject  = collider.transform.InverseTransformPoint(coll.contacts[0].point);
            this.attached_obj = collider;
            this.hookPointRelative = controller.hookPositionRelativeToAttachedObject;
            
            // A joint is added only when none has this arm's ID; its instance ID is written to
            // armID here and in the controller so DetachArm and reset remove exactly this joint.
            if (FindSpringJointWithID(armID)  == null)
            {


                SpringJoint2D springJoint = core.AddComponent<SpringJoint2D>();
                armID = springJoint.GetInstanceID();
                controller.armID = armID;
                springJoint.autoConfigureConnectedAnchor = true;
                springJoint.connectedBody = GetComponent<Rigidbody2D>();
                springJoint.distance = 3;
                springJoint.dampingRatio = 0.8f;
                springJoint.enableCollision = true;
                
            }
            // With the fist's position frozen, the spring can only pull the body toward it.
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
        }
    }
}
