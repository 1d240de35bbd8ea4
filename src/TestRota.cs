using UnityEngine;

public class TestRota : MonoBehaviour {
    public float RotaSpeed = 100f;
	
	void Update ()
    {
        transform.Rotate(transform.forward * RotaSpeed * Time.deltaTime);
        transform.Rotate(transform.up * RotaSpeed * Time.deltaTime);
        transform.Rotate(transform.right * RotaSpeed * Time.deltaTime);
    }
}
