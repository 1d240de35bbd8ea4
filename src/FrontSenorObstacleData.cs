/*
 * Keeps the most recent forward-ray hit for one AI vehicle and classifies the hit object by its
 * tag. VehicleAi.HaveFrontSenorObstacle passes each hit to AnalyticHitData, and callers then read
 * the obstacle kind, distance and angle, plus the cached VehicleAi or VehicleController of a
 * vehicle that was hit.
 */
using EVP;
using UnityEngine;
using CitySimulation;

public class FrontSenorObstacleData
{ 
    public enum ObstacleType
    {
        Nromal,
        TrafficVehicle,
        PlayerVehicle,
        TrafficLight
    }

    /// <summary>
    /// Owning vehicle, whose forward direction is the reference for AngleOff.
    /// </summary>
    private VehicleAi _vehicleAi;

    public RaycastHit HitData;
    public ObstacleType CurObstacleType;
    public EVP.VehicleController ObstacleController;
    public VehicleAi ObstacleVehicleAi;
    /// <summary>
    /// Last vehicle transform that was looked up, so GetComponent only runs when a different
    /// vehicle is hit.
    /// </summary>
    private Transform _lastVehicle;
    private Transform _belongSenor;

    public FrontSenorObstacleData(VehicleAi vehicleAi)
    {
        _vehicleAi = vehicleAi;
        CurObstacleType = ObstacleType.Nromal;
    }

    public float AngleOff
    {
        get {
            // Unsigned angle from 0 to 180 degrees: about 0 for a car ahead heading the same way,
            // 180 for one facing head-on.
            return  Vector3.Angle(_vehicleAi.transform.forward, HitData.transform.forward);
        }
    }

    public float DistanceToObstacle
    {
        get { return HitData.distance; }
    }

    /// <summary>
    /// 分析碰撞报告
    /// </summary>
    /// <param name="hit"></param>
    public void AnalyticHitData(RaycastHit hit, Transform belongSenor)
    {
        _belongSenor = belongSenor;
        HitData = hit;
        // Read only the component field that matches CurObstacleType, since the other one keeps
        // whatever it last held.
        if (hit.transform.CompareTag("TrafficVehicleBodyCollider"))
        {
            CurObstacleType = ObstacleType.TrafficVehicle;
            if (_lastVehicle != hit.transform)
            {
                // The tagged body collider is a child, so the VehicleAi is looked up on its
                // parent.
                ObstacleVehicleAi = hit.transform.parent.GetComponent<VehicleAi>();
                _lastVehicle = hit.transform;
            }

        }
        else if (hit.transform.CompareTag("Player"))
        {
            CurObstacleType = ObstacleType.PlayerVehicle;
            if (_lastVehicle != hit.transform)
            {
                ObstacleController = hit.transform.GetComponent<EVP.VehicleController>();
                _lastVehicle = hit.transform;
            }
        }
        else if (hit.transform.CompareTag("TrafficLightRateLimitCollider"))
        {
            CurObstacleType = ObstacleType.TrafficLight;
        }
        else
        {
            CurObstacleType = ObstacleType.Nromal;
        }
    }
}
