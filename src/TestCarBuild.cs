/*
 * Binds the assigned phone input to the driving control dialog when one is set, then shows that
 * dialog.
 */
using UnityEngine;

public class TestCarBuild : MonoBehaviour
{
    public CarPhoneInput CarPhoneInput;

    // Use this for initialization
    void Start()
    {
        if (CarPhoneInput != null)
        {
            BaseDialog<ControlDialog>.Instance.BindCarPhoneInput(CarPhoneInput);
        }

        BaseDialog<ControlDialog>.Instance.Show(true, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
