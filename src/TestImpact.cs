/*
 * Physics test script. Holding W sets the body's velocity to 25 forward each physics step.
 * Pressing H applies one backward impulse on the next physics step. Each collision logs the
 * impulse and its magnitude. A hit on a "CollisionObj" whose TestCollisionObj is still
 * ground-locked marks the contact points, makes the other body dynamic, pushes both bodies apart
 * and unlocks it, so that reaction happens once per object.
 */
using UnityEngine;

public class TestImpact : MonoBehaviour
{
    public Rigidbody CurRigidBody;
    public Vector3 SpeedVelocity;
    public bool IsImpact;
    public float Force = 200f;
    private bool _isImpulseKeyDown;//按键只在渲染帧里有效，留给下一个物理帧

    void Start()
    {

    }

    void Update()
    {
        // The OR latches a press read in a render frame until FixedUpdate consumes it, so it is
        // not lost when no physics step falls in that frame.
        _isImpulseKeyDown |= Input.GetKeyDown(KeyCode.H);
    }

    void FixedUpdate()
    {
        if(Input.GetKey(KeyCode.W))
        {
            CurRigidBody.velocity = Vector3.forward * 25f;
        }
        if(_isImpulseKeyDown)
        {
            _isImpulseKeyDown = false;
            CurRigidBody.AddForceAtPosition(Vector3.back * 300f, transform.position, ForceMode.Impulse);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        Debug.Log(other.transform);
        Debug.Log(" 总冲量：" + other.impulse);

        // Squared length then square root, the same as impulse.magnitude, e.g. (3,0,4) gives 5.
        float force = other.impulse.x * other.impulse.x + other.impulse.y * other.impulse.y + other.impulse.z * other.impulse.z;

        force = Mathf.Sqrt(force);

        Debug.Log("力大小:" + force);

        if (other.transform.tag == "CollisionObj")
        {
            var collisionObj = other.transform.GetComponent<TestCollisionObj>();
            if(!collisionObj.IsLockGround)
            {
                return;
            }

            Debug.Log("碰到碰撞物");

            Debug.Log("总接触点：" + other.contacts.Length);
            for (int i = 0; i < other.contacts.Length; i++)
            {
                // Every contact adds a new empty object parented to the hit object, and these are
                // never removed.
                GameObject gameObj = new GameObject("触碰点");

                gameObj.transform.position = other.contacts[i].point;
                gameObj.transform.SetParent(other.transform);

            }

            Debug.Log(" 总冲量：" + other.impulse);
            Debug.Log("相对速度：" + other.relativeVelocity);

            IsImpact = true;

            float force2 = other.impulse.x * other.impulse.x + other.impulse.y * other.impulse.y + other.impulse.z * other.impulse.z;

            force2 = Mathf.Sqrt(force2);

            Debug.Log("力的大小：" + force2);

            // The body is made dynamic first, because a kinematic rigidbody ignores added forces.
            other.rigidbody.isKinematic = false;

            // The other body gets a Force, which is scaled by the physics step, while this body
            // gets an Impulse applied at once at the first contact point.
            other.rigidbody.AddForceAtPosition(other.impulse.normalized * 300f, other.contacts[0].point, ForceMode.Force);
            CurRigidBody.AddForceAtPosition(-other.impulse.normalized * 200f, other.contacts[0].point, ForceMode.Impulse);
            // Clearing the lock makes later collisions with this object return early at the
            // IsLockGround check.
            collisionObj.IsLockGround = false;
        }
    }
}
