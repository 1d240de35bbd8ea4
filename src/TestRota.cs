/*
 * Spins the object about its local Z, Y and X axes, each at RotaSpeed degrees per second.
 */
using UnityEngine;

public class TestRota : MonoBehaviour {
    public float RotaSpeed = 100f;
	
	void Update ()
    {
        transform.Rotate(Vector3.forward * RotaSpeed * Time.deltaTime);
        transform.Rotate(Vector3.up * RotaSpeed * Time.deltaTime);
        transform.Rotate(Vector3.right * RotaSpeed * Time.deltaTime);
    }
}
