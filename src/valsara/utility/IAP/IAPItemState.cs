// Whether a product waits for its purchase to finish.
namespace valsara.utility.IAP
{
    public enum IAPItemState
    {
        idle,
        waitLoading,
    }
}
