/*
 * A MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;
using CitySimulation;

public class NormalPickPatient : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
