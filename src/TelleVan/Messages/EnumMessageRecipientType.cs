using UnityEngine;

namespace TelleVan.Messages
{
    /// <summary>
    /// Use it with the MessageDispatcher AddListener, ReplaceListener, RemoveListener and DispatchMessage functions to specify the type and value of the recipients for your messages and their listeners.
    /// </summary>
    public class EnumMessageRecipientType
    {
        /// <summary>Indicates that the recipient id we want to use to specify the listeners should be a string value - the name of the obj our
        /// listener should work on.</summary>
        public static int NAME = 0;

        /// <summary>Indicates that the recipient id we want to use to specify the listeners should be a string value - the tag of the objs our
        /// listener should work on.</summary>
        public static int TAG = 1;
    }
}
