using System.Linq;
using UnityEngine;


namespace TelleVan.Messages
{
    /// <summary>
    /// Lets the message dispatcher know when the message should be dispatched, in relation to the frame obj is in.
    /// </summary>
    public class EnumMessageDelay
    {
        /// <summary>
        /// Use this value with the DispatchMessage function to dispatch all messages immediately (note - this is the default value of the third parameter in the method).
        /// </summary>
        public static float IMMEDIATE = 0.0f;

        /// <summary>Use this value with the DispatchMessage function to deliver messages just before the next Update() call.</summary>
        public static float NEXT_UPDATE = -1.0f;

        /// <summary>Use this value with the DispatchMessage function to deliver messages in one second from the moment they're sent.</summary>
        public static float ONE_SECOND = 1.0f;
    }
}
