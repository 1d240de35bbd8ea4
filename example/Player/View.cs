// What the 3D views show a player, as text for `screen` (the engine stand-in cannot name game types): the
// showroom camera's place and direction; the loading game's cargo with its position and speed; while a car
// is driven, the driving view and the minimap: the car's position, heading and speed, each active map icon
// and task target, each traffic light, near traffic car and street prop with its distance and bearing from the car, and
// where the task arrow points.
// Degrees are compass degrees (0 along +z, clockwise).
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class View
{
    /// <summary>
    /// Each section returns "" unless its camera is active, so screen lists only the views in use,
    /// in this order.
    /// </summary>
    public static string Text()
    {
        return Showroom() + Loading() + Driving();
    }

    private static string Loading()
    {
        CameraShipment view = Object.FindObjectOfType<CameraShipment>();
        // The loading section also stays empty when no CargoSpot exists.
        if (view == null || !view.Camera.enabled)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        foreach (CargoSpot cargo in Object.FindObjectsOfType<CargoSpot>())
        {
            Vector3 p = cargo.transform.position, v = cargo.GetComponent<Rigidbody>().velocity;
            sb.Append(string.Format(CultureInfo.InvariantCulture, "  cargo {0} at ({1:0.#}, {2:0.#}, {3:0.#}) speed {4:0.#} m/s\n", cargo.cargoType, p.x, p.y, p.z, v.magnitude));
        }
        return sb.Length > 0 ? "[loading view]\n" + sb : "";
    }

    private static string Showroom()
    {
        CameraExhibitionVehicle show = Object.FindObjectOfType<CameraExhibitionVehicle>();
        if (show == null || !show.Camera.enabled || show.Target == null)
        {
            return "";
        }
        Transform cam = show.Camera.transform;
        // eulerAngles.x is 0..360, so a camera tilted upward reads near 360 rather than as a
        // negative "down".
        return string.Format(CultureInfo.InvariantCulture, "[showroom view]\n  camera {0:0.#} m from the car, facing {1:0}° down {2:0}°\n",
            Vector3.Distance(cam.position, show.Target.position), cam.eulerAngles.y, cam.eulerAngles.x);
    }

    private static string Driving()
    {
        CameraFollowDrive view = Object.FindObjectOfType<CameraFollowDrive>();
        Camera camera = view != null ? view.GetComponentInChildren<Camera>() : null;
        // The null check on camera comes first, so view is never dereferenced when it is missing.
        if (camera == null || !camera.enabled || view.VehicleController == null)
        {
            return "";
        }
        Transform car = view.VehicleController.transform;
        StringBuilder sb = new StringBuilder("[driving view]\n");
        // Speed is made positive, so reversing shows as forward speed, and scaled by 3.6 for the
        // km/h label.
        sb.Append(string.Format(CultureInfo.InvariantCulture, "  car at ({0:0}, {1:0}) heading {2:0}° speed {3:0} km/h\n",
            car.position.x, car.position.z, car.eulerAngles.y, Mathf.Abs(view.VehicleController.speed) * 3.6f));
        // Only enabled map icons are listed. Task targets, lights and props are listed whether
        // enabled or not.
        foreach (MapIcon icon in Object.FindObjectsOfType<MapIcon>().Where(i => i.enabled))
        {
            Line(sb, "icon " + icon.IconType, icon.transform.position, car);
        }
        foreach (MonoBehaviour target in Object.FindObjectsOfType<DeliverJobGetTrigger>().Concat<MonoBehaviour>(Object.FindObjectsOfType<PickPatientsJobFinishTrigger>()))
        {
            Line(sb, "target " + target.GetType().Name, target.transform.position, car);
        }
        foreach (TrafficLight light in Object.FindObjectsOfType<TrafficLight>())
        {
            Line(sb, "light " + light.CurState, light.transform.position, car);
        }
        // Traffic cars within 150 m and props within 50 m (3D distance) are shown; lights at any
        // distance.
        foreach (VehicleAi ai in Object.FindObjectsOfType<VehicleAi>().Where(a => Vector3.Distance(a.transform.position, car.position) < 150))
        {
            Line(sb, string.Format(CultureInfo.InvariantCulture, "traffic car {0:0} km/h", ai.GetComponent<Rigidbody>().velocity.magnitude * 3.6f), ai.transform.position, car);
        }
        foreach (BaseImpactItem prop in Object.FindObjectsOfType<BaseImpactItem>().Where(p => Vector3.Distance(p.transform.position, car.position) < 50))
        {
            Line(sb, string.Format(CultureInfo.InvariantCulture, "prop {0} {1:0} km/h", prop.name, prop.CurRigidbody.velocity.magnitude * 3.6f), prop.transform.position, car);
        }
        TaskArrow arrow = Object.FindObjectOfType<TaskArrow>();
        if (arrow != null && arrow.enabled)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "  task arrow points {0:0}°\n", arrow.transform.eulerAngles.y));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Distance is horizontal only. Atan2(x, z) gives 0 along +z and 90 along +x; adding 360 and
    /// taking the modulo keeps it in 0..360. For example, d = (-10, 0, 0) gives -90, which becomes
    /// 270. DeltaAngle gives the turn in -180..180: heading 350 with bearing 10 gives 20 right.
    /// </summary>
    private static void Line(StringBuilder sb, string kind, Vector3 at, Transform car)
    {
        Vector3 d = at - car.position;
        float bearing = (Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg + 360) % 360;
        float turn = Mathf.DeltaAngle(car.eulerAngles.y, bearing);
        sb.Append(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:0}, {2:0}) {3:0} m bearing {4:0}° ({5:0}° {6})\n",
            kind, at.x, at.z, new Vector2(d.x, d.z).magnitude, bearing, Mathf.Abs(turn), turn < 0 ? "left" : "right"));
    }
}
