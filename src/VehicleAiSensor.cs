/*
 * Exposes a single sphere collider reference, assigned in the Inspector.
 */
using UnityEngine;

public class VehicleAiSensor : MonoBehaviour
{
    public SphereCollider FrontSenor;
}
