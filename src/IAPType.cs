// What the in-app purchase listener reports through its IAPEvent.
public enum IAPType
{
    init,
    initSuccess = init, // the store listener's name for init (initialised)
    initFail,
    initUI,
    updateUI,
    nowLoading,
    buyItemSuccess,
    buyItemFail,
    buyItemSuccessNetworkMessage,
}
