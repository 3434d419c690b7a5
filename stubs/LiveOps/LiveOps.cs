// Stands in for the IGAWorks LiveOps Unity Android plugin: the popup listener and its Java proxy.
namespace IgaworksUnityAOS
{
    // Receives LiveOps popup events; the game passes one in and never implements a callback.
    public interface IgawLiveOpsPopupUnityEventListener
    {
    }

    // The proxy handed to the Java popup manager; Java would call it to reach the listener.
    public class AJPLiveOpsPopupUnityEventListener
    {
        public AJPLiveOpsPopupUnityEventListener(IgawLiveOpsPopupUnityEventListener listener)
        {
            Listener = listener;
        }

        public IgawLiveOpsPopupUnityEventListener Listener { get; private set; }
    }
}
