/*
 * The core of the TelleVan message system, as far as the game uses it: the frame counter that
 * MessageDispatcherStub raises at each end of frame, and the per-frame update and clean-up calls it
 * makes. Nothing in the game sends or listens to messages, so there is no queue to deliver from or
 * to clear.
 */
namespace TelleVan.Messages
{
    public static class MessageDispatcher
    {
        /// <summary>
        /// Frames ended since the stub started.
        /// </summary>
        public static int FrameIndex;

        /// <summary>
        /// Called every frame to deliver due delayed messages; none are ever queued.
        /// </summary>
        public static void Update()
        {
        }

        public static void ClearMessages()
        {
        }

        public static void ClearListeners()
        {
        }
    }
}
