/*
 * Moves the object toward world -Z at 4 units per second.
 */
using UnityEngine;
public class TestMove : MonoBehaviour {

    void Start () {
		
	}
	
	void FixedUpdate () {
        transform.position += -Vector3.forward * Time.fixedDeltaTime * 4f;
	}
}
