/*
 * Test component that switches which vehicle in a list is driven: pressing A enables the next
 * vehicle's controller and phone input, points the camera at it, binds its input to the control
 * dialog and disables the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestChangeCar : MonoBehaviour
{
    public int carIndex;
    public EVP.VehicleCameraController CameraController;
    public List<EVP.VehicleController> ListVehicleControllers = new List<EVP.VehicleController>();

    // Use this for initialization
    void Start()
    {
        // An out-of-range starting index enables nothing; the control dialog is shown either way.
        if (ListVehicleControllers.Count > carIndex)
        {
            EnableCar(ListVehicleControllers[carIndex]);
        }

        BaseDialog<ControlDialog>.Instance.Show();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            ChangeCar();
        }
    }

    public void ChangeCar()
    {
        // The index wraps to the start: with three vehicles, index 2 moves to 3 and resets to 0.
        carIndex += 1;
        if (carIndex >= ListVehicleControllers.Count)
        {
            carIndex = 0;
        }
        for (int i = 0; i < ListVehicleControllers.Count; i++)
        {
            if (carIndex == i)
            {
                EnableCar(ListVehicleControllers[i]);
            }
            else
            {
                DisbableCar(ListVehicleControllers[i]);
            }
        }
    }

    private void EnableCar(EVP.VehicleController vehicleController)
    {
        // Null list slots are skipped; each vehicle is expected to carry a CarPhoneInput
        // component, toggled with its controller.
        if (vehicleController == null) return;
        vehicleController.enabled = true;
        CarPhoneInput carImput = vehicleController.GetComponent<CarPhoneInput>();
        carImput.enabled = true;
        if (CameraController != null)
        {
            CameraController.target = vehicleController.transform;
        }

        // The control dialog is rebound so on-screen input drives the newly enabled vehicle.
        BaseDialog<ControlDialog>.Instance.BindCarPhoneInput(carImput);
    }

    private void DisbableCar(EVP.VehicleController vehicleController)
    {
        if (vehicleController == null) return;
        vehicleController.enabled = false;
        CarPhoneInput carImput = vehicleController.GetComponent<CarPhoneInput>();
        carImput.enabled = false;
    }
}
