/*
 * Gives the rigidbody a one-off velocity change along a set direction on each key press, such as a
 * jump.
 */
using UnityEngine;

namespace EVP
{
	[RequireComponent(typeof(Rigidbody))]
	public class RigidbodyImpulse : MonoBehaviour
	{
		Rigidbody m_rigidbody;
				
		public float velocity = 6f;
		
		public Vector3 direction = Vector3.up;
		
		public KeyCode key = KeyCode.E;
		
		private void OnEnable()
		{
			m_rigidbody = GetComponent<Rigidbody>();
		}
		
		private void Update()
		{
			if (Input.GetKeyDown(key))
			{
				// VelocityChange ignores mass, so with direction up and velocity 6 the body gains
				// 6 units per second upward. Normalizing stops the length of direction from
				// scaling the push.
				m_rigidbody.AddForce(direction.normalized * velocity, ForceMode.VelocityChange);
			}
		}
	}
}
