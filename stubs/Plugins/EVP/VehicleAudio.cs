// Stand-in of the EVP vehicle physics package's VehicleAudio (not its source). Enabled means the
// engine sound runs; SwitchSound (the game's addition) mutes or unmutes it. Nothing is heard.
using UnityEngine;

namespace EVP
{
    public class VehicleAudio : MonoBehaviour
    {
        private bool _isSoundOn = true;

        public void SwitchSound(bool isOn)
        {
            _isSoundOn = isOn;
        }
    }
}
