using UnityEngine;

/// <summary>
/// Does the engine's part: lays out what the game's scene file holds and plays it tick by tick.
/// </summary>
public class Scene
{
    public readonly GameObject body = new GameObject("Body");
    public readonly GameObject fistL;
    public readonly GameObject fistR;
    public readonly GameObject wall = new GameObject("Wall");
    public readonly GameObject checkPoint = new GameObject("CheckPoint");
    public readonly GameObject boundChecker = new GameObject("BoundChecker");
    public readonly GameObject messages = new GameObject("Messages");
    private readonly GameObject[] objects;
    private readonly bool[] fistInWall = { false, false };

    public Scene()
    {
        Time.time = 0;
        // No key held, in this tick or the one before.
        Input.SetKeys();
        Input.SetKeys();

        body.AddComponent<Rigidbody2D>();
        bodyMsgHandler handler = body.AddComponent<bodyMsgHandler>();
        fistL = Fist("FistL", new Vector3(-3, 0, 0), KeyCode.Z);
        fistL.transform.Rotate(new Vector3(0, 0, 1), 180);
        fistR = Fist("FistR", new Vector3(3, 0, 0), KeyCode.X);
        // Every point with x at or beyond the wall's x is inside it.
        wall.tag = "wall";
        wall.transform.position = new Vector3(60, 0, 0);
        checkPoint.transform.position = new Vector3(10, 5, 0);
        boundChecker.AddComponent<SetCheckPoint>().lastCheckPoint = checkPoint;
        handler.boundChecker = boundChecker;
        handler.fistL = fistL;
        handler.fistR = fistR;
        messages.AddComponent<MessageManager>().subscribers = new[]
        {
            new MessageSubscriber { msgTypes = new[] { MESSAGE_TYPE.RESET_PLAYER_TO_CHECKPOINT }, Handler = handler },
        };

        objects = new[] { body, fistL, fistR, wall, checkPoint, boundChecker, messages };
        foreach (GameObject gameObject in objects)
        {
            gameObject.SendMessage("Start");
        }
    }

    private GameObject Fist(string name, Vector3 idlePosition, KeyCode armControl)
    {
        GameObject fist = new GameObject(name);
        fist.transform.position = idlePosition;
        fist.AddComponent<Rigidbody2D>();
        fist.AddComponent<Collider2D>();
        StickyArm arm = fist.AddComponent<StickyArm>();
        arm.core = body;
        arm.armControl = armControl;
        arm.fistIdlePositionRelativeToBody = idlePosition;
        return fist;
    }

    /// <summary>
    /// Runs ticks with keys held: FixedUpdate on every object, then a contact for each fist that
    /// has just come into the wall, then the frame ends and the time moves on.
    /// </summary>
    public void Run(int ticks, params KeyCode[] keys)
    {
        for (int tick = 0; tick < ticks; tick++)
        {
            Input.SetKeys(keys);
            GameObject[] fists = { fistL, fistR };
            Vector3[] before = { fistL.transform.position, fistR.transform.position };
            foreach (GameObject gameObject in objects)
            {
                gameObject.SendMessage("FixedUpdate");
            }
            for (int i = 0; i < fists.Length; i++)
            {
                Vector3 from = before[i];
                Vector3 to = fists[i].transform.position;
                float face = wall.transform.position.x;
                bool wasInWall = fistInWall[i];
                fistInWall[i] = to.x >= face;
                if (fistInWall[i] && !wasInWall && fists[i].GetComponent<Collider2D>().enabled)
                {
                    // Where the fist's path this tick crosses the wall's face.
                    float along = to.x > from.x ? (face - from.x) / (to.x - from.x) : 1;
                    Contact(fists[i], wall, from + (to - from) * along);
                }
            }
            Object.EndFrame();
            Time.time += Time.fixedDeltaTime;
        }
    }

    public void Publish(MESSAGE_TYPE type)
    {
        messages.GetComponent<MessageManager>().Publish(new Message { msgType = type });
        Object.EndFrame();
    }

    public void Contact(GameObject fist, GameObject other, Vector2 point)
    {
        Collision2D collision = new Collision2D { gameObject = other, contacts = new[] { new ContactPoint2D { point = point } } };
        fist.SendMessage("OnCollisionEnter2D", collision);
    }
}
