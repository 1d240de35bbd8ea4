/*
 * A persistent component that carries the message system from scene to scene. Awake keeps it alive
 * across scene loads, and a coroutine started in Start raises MessageDispatcher.FrameIndex once at
 * the end of every frame. Update hands control to MessageDispatcher.Update each frame, and
 * OnDisable empties the dispatcher's queued messages and its listeners.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace TelleVan.Messages
{
    /// <remarks>
    /// This thing is sealed because it a) serves as its own root node and b) is persistent across scenes,
    /// so it's pretty advisable to not use it to extend concrete systems which are dependent on game-specific
    /// factors (typically: the game´s data model, the state of a certain scene and/or the like).
    /// </remarks>
    public sealed class MessageDispatcherStub : MonoBehaviour
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region MessageDispatcherStub
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        private void Awake()
        {
            // make the MessageDispatcherStub go across scenes
            DontDestroyOnLoad( gameObject );
        }

        /// <summary>
        /// Returning IEnumerator makes Unity run Start as a coroutine, so this endless loop lasts
        /// as long as the component stays enabled and its object exists.
        /// </summary>
        public IEnumerator Start()
        {
            // A single yield instruction is created once and reused on every pass instead of being
            // allocated each frame.
            WaitForEndOfFrame waitforendofframe = new WaitForEndOfFrame();
            while( true )
            {
                yield return waitforendofframe;
                // The counter moves only after the frame has been rendered, so code in the next
                // frame's Update sees a value one higher than code in this frame did.
                ++MessageDispatcher.FrameIndex;
            }
        }

        private void Update()
        {
            // dispatch messages that are delayed and schedule
            MessageDispatcher.Update();
        }

        /// <summary>
        /// Make sure that the message and listener lists are purged when necessary.
        /// </summary>
        /// <remarks>
        /// Required for hot code reload compatibility. Please do not remove.
        /// </remarks>
        public void OnDisable()
        {
            MessageDispatcher.ClearMessages();
            MessageDispatcher.ClearListeners();
        }

        #endregion // MessageDispatcherStub
    }
}
