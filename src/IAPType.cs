// What the in-app purchase listener reports through its IAPEvent.
public enum IAPType
{
    init,
    initSuccess,
    initFail,
    initUI,
    updateUI,
    nowLoading,
    buyItemSuccess,
    buyItemFail,
    buyItemSuccessNetworkMessage,
}
