/*
 * Parses the host's video-finished text as an int and relays it to the linked AdBase, if one is
 * set.
 */
using UnityEngine;

namespace TelleVan.Ad
{
    public class AdCallback : MonoBehaviour
    {
        public AdBase adBase { get; set; }

        public void OnVideoShown(string customVal)
        {
            if (adBase != null)
            {
                adBase.InvokeVideoShown(int.Parse(customVal));
            }
        }
    }
}
