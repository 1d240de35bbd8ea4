/*
 * Pushes the rigidbody forward along its own axis on a key, as a steady acceleration while the key
 * is held or as one velocity kick per press. Either push applies only while total speed is below
 * maxVelocity.
 */
using UnityEngine;

public class VehicleNitro : MonoBehaviour
{
	public Mode mode =Mode.Acceleration;

    Rigidbody m_rigidbody;

	public float value = 10f;

	public float maxVelocity = 50f;

	public KeyCode key = KeyCode.N;

	private void OnEnable()
	{
		m_rigidbody = GetComponent<Rigidbody>();
	}

    private void Update()
    {
	    // Key-down is true for just one frame, so it is polled in Update, where FixedUpdate could
	    // miss it.
	    if (mode == Mode.Impulse && Input.GetKeyDown(key))
	    {
		    if (m_rigidbody.velocity.magnitude < maxVelocity)
		    {
			    m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
		    }
	    }
    }

    private void FixedUpdate()
    {
	    if (mode == Mode.Acceleration && Input.GetKey(key))
	    {
		    if (m_rigidbody.velocity.magnitude < maxVelocity)
		    {
			    m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
		    }
	    }
    }


	public enum Mode
	{
		Acceleration,

		Impulse
	}
}
