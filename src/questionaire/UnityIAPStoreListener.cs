/*
 * Wraps Unity IAP purchasing. InitializeIAP registers consumable products and starts
 * initialization, after which OnInitialized or OnInitializeFailed reports through IAPEvent.
 * Buy-button presses arrive through IAPClickBuyBtnEvent carrying an index into the controller's
 * product list. Before initialization succeeds, the listener only reports offline or init-failure
 * messages; afterwards it starts a purchase. ProcessPurchase validates the receipt and checks it
 * against locally stored transaction IDs; for Google Play with OLC false, it posts the receipt to
 * the server and confirms the pending purchase only on success. The isProsessPurchase flag and the
 * per-product itemState dictionary are shared across these callbacks, blocking overlapping
 * purchases and telling isItemCanUse which products are busy.
 */
namespace questionaire {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine.Purchasing;
    using UnityEngine.Purchasing.Security;
    using UnityEngine.UI;
    using valsara.utility.IAP;
    using Valsara.lang;

    public class UnityIAPStoreListener : IStoreListener {

        /// <summary>
        /// Carries the index into m_Controller.products.all. InitializeIAP creates it with a
        /// fallback listener, and OnInitialized replaces all listeners with the purchase handler.
        /// </summary>
        public iapClickBuyBtnEvent IAPClickBuyBtnEvent;
        /// <summary>
        /// Outgoing notifications: an IAPType plus a string that is an error message, a product ID,
        /// or empty, depending on the type.
        /// </summary>
        public iapEvent IAPEvent = new iapEvent();
        /// <summary>
        /// Last initialization failure message; empty means no failure, so the fallback listener
        /// stays silent. OnInitialized resets it to empty.
        /// </summary>
        private string buyItemsIAPInitFailMsg = string.Empty;
        private Button itemRestoreBtn;
        /// <summary>
        /// Localized messages picked by usage: 0 offline, 1 general buy failure, 2 pending or not
        /// yet purchased, 3 unknown failure, 4 to 7 initialization failures by reason. It holds
        /// eight nulls until langLoader.load() replaces it.
        /// </summary>
        private string[] errorMsg = new string[8];
        private langStringAryLoader langLoader = new langStringAryLoader(nekoLangs.IAP_LANG_SETTING);

        /// <summary>
        /// One localized price string per product, written by position in controller order by
        /// InitUI; empty strings until then.
        /// </summary>
        public string[] itemPrices {
            get;
            private set;
        }

        public string[] itemNames {
            get;
            private set;
        }

        /// <summary>
        /// Product ID to purchase state. Only IDs added in InitializeIAP are tracked; setItemState
        /// ignores any other ID.
        /// </summary>
        private Dictionary<string, IAPItemState> itemState;
        private string checkURL {
            get {
                return "https://api.store-backend.example/catRestaurant/google_IAP.php";
            }
        }

        // storeController
        private IStoreController m_Controller;
        private IAppleExtensions m_AppleExtensions;
        private CrossPlatformValidator validator;

        /// <summary>
        /// Set when a purchase starts, and while true further button presses are ignored. It is
        /// cleared on purchase failure, on a validation exception, in the server callback, and in
        /// the OLC branch.
        /// </summary>
        private bool isProsessPurchase = false;
        /// <summary>
        /// When true, ProcessPurchase skips the server post for Google Play receipts, records the
        /// transaction ID locally and returns Complete at once. When false, it returns Pending and
        /// the server callback does the confirming.
        /// </summary>
        private bool OLC = false;

        /// <summary>
        /// Stores the controller and Apple extension, fills names and prices, then swaps the
        /// placeholder button listener for the purchase handler before announcing updateUI and
        /// initSuccess.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            m_Controller = controller;
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
            m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
            InitUI(controller.products.all);
            buyItemsIAPInitFailMsg = string.Empty;
            // Removing first drops the fallback listener added in InitializeIAP, and keeps
            // repeated OnInitialized calls from stacking handlers.
            IAPClickBuyBtnEvent.RemoveAllListeners();
            IAPClickBuyBtnEvent.AddListener((int btnKey) => {
                switch (Application.internetReachability) {
                    case NetworkReachability.NotReachable:
                        IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
                        break;
                    default:
                        // Only one purchase at a time: the flag is set before the store call, so a
                        // second tap arriving before the store answers is ignored.
                        if ((isProsessPurchase == false) && (m_Controller != null)) {
                            isProsessPurchase = true;
                            // btnKey must lie within products.all; an index outside the array
                            // throws.
                            var product = m_Controller.products.WithID(m_Controller.products.all[btnKey].definition.id);
                            if ((product != null) && (product.availableToPurchase == true)) {
                                if (Application.platform == RuntimePlatform.Android) {
                                    m_Controller.InitiatePurchase(m_Controller.products.all[btnKey], "YOUR_DEVELOPER_PAYLOAD");
                                } else {
                                    m_Controller.InitiatePurchase(m_Controller.products.all[btnKey]);
                                }
                                // Marks the product busy, so isItemCanUse returns false until
                                // ProcessPurchase or OnPurchaseFailed sets it back to idle.
                                setItemState(m_Controller.products.all[btnKey].definition.id, IAPItemState.waitLoading);

                                string productID = m_Controller.products.all[btnKey].definition.id;
                                // Index 0 is logged as "ticket" and any other index as "coin"; for
                                // example, btnKey 2 gives "coin".
                                string category = btnKey == 0 ? "ticket" : "coin";
                                // localizedPrice is a decimal. The int cast drops the fraction
                                // (1.99 becomes 1), while the double keeps it.
                                _ = valsara.common.Analytics.selectIAPContent(m_Controller.products.all[btnKey].definition.id, category, productID,
                                    (int)m_Controller.products.all[btnKey].metadata.localizedPrice, m_Controller.products.all[btnKey].metadata.isoCurrencyCode, (double)m_Controller.products.all[btnKey].metadata.localizedPrice);
                                _ = valsara.common.Analytics.startBuyIAP(m_Controller.products.all[btnKey].metadata.isoCurrencyCode, (double)m_Controller.products.all[btnKey].metadata.localizedPrice);
                            } else {
                                setItemState(m_Controller.products.all[btnKey].definition.id, IAPItemState.idle);
                                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                            }
                        }
                        break;
                }
            });

            if (m_Controller != null) UpdateUI();
            IAPEvent.Invoke(IAPType.initSuccess, string.Empty);
        }

        /// <summary>
        /// Complete tells Unity IAP the purchase is finished. Pending keeps it open in the store
        /// until ConfirmPendingPurchase is called.
        /// </summary>
        public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
            // Offline: the transaction is left Pending, so it stays unfinished in the store
            // instead of being granted now.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
                isProsessPurchase = false;
                return PurchaseProcessingResult.Pending;
            }

            IAPEvent.Invoke(IAPType.nowLoading, e.purchasedProduct.definition.id);
            isProsessPurchase = true;
            setItemState(e.purchasedProduct.definition.id, IAPItemState.waitLoading);

            // Receipt validation runs only on Android, iPhone and macOS players; other platforms
            // skip straight to the OLC check below.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
                try {
                    var result = validator.Validate(e.purchasedProduct.receipt);
                    // A receipt can hold several entries, and the first entry failing a check ends
                    // the method.
                    foreach (IPurchaseReceipt productReceipt in result) {
                        // Validate購入を完了使用とした場合にID以外に外部からの物品購入レシート情報を受け取らないのじ解決。
                        if (productReceipt.productID != e.purchasedProduct.definition.id) {
                            valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice,"improper_data","defalent_definition_id");
                            // A mismatched product is logged and completed, so the store drops it
                            // and nothing is granted.
                            return PurchaseProcessingResult.Complete;
                        }

                        //local transaction ID exitst check
                        if (dataManager.instance.isHasKeyBuyFlyer(productReceipt.transactionID)) {
                            // A transaction already recorded locally is completed without granting
                            // again, so a redelivered receipt is not rewarded twice.
                            valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice, "improper_data", "has_local_transactionID");
                            return PurchaseProcessingResult.Complete;
                        }

                        // Only Google Play entries get the purchase-state and server checks; other
                        // receipt types pass the two checks above and then depend on OLC.
                        if (productReceipt is GooglePlayReceipt googlePlayReceipt) {
                            if (googlePlayReceipt.purchaseState != GooglePurchaseState.Purchased) {
                                IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[2]);
                                // A Google purchase that is not yet in the Purchased state (for
                                // example, payment still pending) is left Pending in the store.
                                return PurchaseProcessingResult.Pending;
                            }

                            if (!OLC) {
                                // The post answers asynchronously, so the method returns Pending
                                // below, and confirmation happens in this callback once the server
                                // replies.
                                gameManager.instance.post(checkURL, e.purchasedProduct.receipt, (isSuccess, msg) => {
                                    isProsessPurchase = false;
                                    setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);
                                    if (isSuccess) {
                                        try {
                                            IAPEvent.Invoke(IAPType.buyItemSuccess, e.purchasedProduct.definition.id);
                                            UpdateUI(e.purchasedProduct.definition.id);
                                            // Confirming finishes the pending transaction. The
                                            // transaction ID is then stored, so a later redelivery
                                            // is stopped by the local check above.
                                            m_Controller.ConfirmPendingPurchase(e.purchasedProduct);
                                            dataManager.instance.addKeyBuyFlyer(productReceipt.transactionID);
                                            IAPEvent.Invoke(IAPType.buyItemSuccessNetworkMessage, nekoLangs.IAP_THANK_YOU.load());

                                            _ = valsara.common.Analytics.completeBuyIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice);
                                        } catch (System.Exception) {
                                            // An exception in any of the success steps is reported
                                            // to the player as a buy failure and logged to
                                            // analytics.
                                            IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                                            _ = valsara.common.Analytics.failIAP(productReceipt.transactionID, e.purchasedProduct.metadata.isoCurrencyCode, (double)e.purchasedProduct.metadata.localizedPrice, "improper_data", "has_server_transactionID");
                                        }
                                    } else {
                                        IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                                    }
                                }, "YOUR_BASIC_AUTH_CREDENTIALS");
                            } else {
                                // The grant happens in the OLC block after the loop; here only the
                                // transaction ID is recorded.
                                dataManager.instance.addKeyBuyFlyer(productReceipt.transactionID);
                            }
                        }
                    }
                } catch (IAPSecurityException) {
                    // Validation failed: the product goes back to idle and the purchase is
                    // completed without a grant.
                    isProsessPurchase = false;
                    setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);
                    return PurchaseProcessingResult.Complete;
                }
            }
            // With OLC the purchase is granted and completed immediately. Otherwise it returns
            // Pending, and only ConfirmPendingPurchase in the server callback finishes it.
            if (OLC) {
                setItemState(e.purchasedProduct.definition.id, IAPItemState.idle);
                IAPEvent.Invoke(IAPType.buyItemSuccess, e.purchasedProduct.definition.id);
                UpdateUI(e.purchasedProduct.definition.id);

                isProsessPurchase = false;
                return PurchaseProcessingResult.Complete;
            } else {
                return PurchaseProcessingResult.Pending;
            }
        }

        /// <summary>
        /// Shows a message for PurchasingUnavailable, ExistingPurchasePending and Unknown; other
        /// reasons show nothing. Every reason then clears the busy flag and resets the product to
        /// idle.
        /// </summary>
        public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
            switch (r) {
                case PurchaseFailureReason.PurchasingUnavailable:
                    IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[1]);
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[2]);
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    break;
                case PurchaseFailureReason.Unknown:
                    IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[3]);
                    break;
            }
            isProsessPurchase = false;
            setItemState(item.definition.id, IAPItemState.idle);
            UpdateUI(item.definition.id);
            // Cancellations are not sent to analytics; every other reason is logged under its enum
            // name.
            if (r != PurchaseFailureReason.UserCancelled) {
                _ = valsara.common.Analytics.failIAP(item.transactionID, item.metadata.isoCurrencyCode, (double)item.metadata.localizedPrice,"data_error",r.ToString());
            }
        }

        /// <summary>
        /// The stored message is repeated by the fallback button listener on later presses.
        /// AppNotKnown maps to 4, PurchasingUnavailable to 5, NoProductsAvailable to 6, and any
        /// other reason to 7.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error) {
            switch (error) {
                case InitializationFailureReason.AppNotKnown:
                    buyItemsIAPInitFailMsg = errorMsg[4];
                    IAPEvent.Invoke(IAPType.initFail, errorMsg[4]);
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    buyItemsIAPInitFailMsg = errorMsg[5];
                    IAPEvent.Invoke(IAPType.initFail, errorMsg[5]);
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    buyItemsIAPInitFailMsg = errorMsg[6];
                    IAPEvent.Invoke(IAPType.initFail, errorMsg[6]);
                    break;
                default:
                    buyItemsIAPInitFailMsg = errorMsg[7];
                    IAPEvent.Invoke(IAPType.initFail, errorMsg[7]);
                    break;
            }
        }

        /// <summary>
        /// The loop bound and the itemState keys come from gameManager.instance.BuyItemsIAP, so
        /// items needs at least that many entries, in the same order.
        /// </summary>
        public void InitializeIAP(string[] items,Button restoreBtn=null) {
            // errorMsg is reloaded on every language change.
            langLoader.OnChangeLanguage(()=> {
                errorMsg =langLoader.load();
            });

            // Placeholder listener used until OnInitialized replaces it: it reports offline or the
            // stored init-failure message and never starts a purchase.
            if (IAPClickBuyBtnEvent == null) {
                IAPClickBuyBtnEvent = new iapClickBuyBtnEvent();
                IAPClickBuyBtnEvent.AddListener((int btnKey) => {
                    switch (Application.internetReachability) {
                        case NetworkReachability.NotReachable:
                            IAPEvent.Invoke(IAPType.buyItemFail, errorMsg[0]);
                            break;
                        default:
                            if (buyItemsIAPInitFailMsg != string.Empty) IAPEvent.Invoke(IAPType.buyItemFail, buyItemsIAPInitFailMsg);
                            break;
                    }
                });
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            itemPrices = new string[items.Length];
            itemNames = new string[items.Length];
            itemState = new Dictionary<string, IAPItemState>();
            itemRestoreBtn = restoreBtn;
            for (int i = 0; i<gameManager.instance.BuyItemsIAP.Length; i++) {
                builder.AddProduct(items[i], ProductType.Consumable);
                itemPrices[i] = string.Empty;
                itemNames[i] = string.Empty;
                itemState[gameManager.instance.BuyItemsIAP[i]] = IAPItemState.idle;
                JniSdk.Log(items[i]);
            }

            // Built from the Google and Apple tangle data and the application identifier;
            // ProcessPurchase uses it to check receipts.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            // Initialization is asynchronous; the result comes back to OnInitialized or
            // OnInitializeFailed on this instance.
            UnityPurchasing.Initialize(this,builder);
        }
        private void OnTransactionsRestored(bool success) {
        }

        void OnDeferred(Product item) {
        }

        /// <summary>
        /// Does nothing for untracked IDs or before InitializeIAP has created the dictionary.
        /// </summary>
        private void setItemState(string id, IAPItemState state) {
            if ((itemState != null) && (itemState.ContainsKey(id))) itemState[id] = state;
        }

        /// <summary>
        /// True only after initialization succeeded, for a tracked ID that is not waiting on a
        /// purchase.
        /// </summary>
        public bool isItemCanUse(string id) {
            if (m_Controller == null) return false;
            if (itemState == null) return false;
            if (itemState.ContainsKey(id) == false) return false;
            if (itemState[id] == IAPItemState.waitLoading) return false;
            return true;
        }

        public void InitUI() {
            // Needs OnInitialized to have run first; before that, m_Controller is null and this
            // throws.
            InitUI(m_Controller.products.all);
        }

        /// <summary>
        /// Names and prices are written by position, so the controller's product count must not
        /// exceed the array length set in InitializeIAP.
        /// </summary>
        private void InitUI(IEnumerable<Product> items) {
            int index = 0;
            foreach (var item in items) {
                itemPrices[index] = item.metadata.localizedPriceString;
                itemNames[index] = item.metadata.localizedTitle;
                ++index;
            }
            if (itemRestoreBtn != null) {
                // The restore button is shown only on iPhone and macOS players, where a click asks
                // the Apple extension to restore transactions.
                if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.OSXPlayer)) {
                    itemRestoreBtn.gameObject.SetActive(true);
                    itemRestoreBtn.onClick.AddListener(() => {
                        m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
                    });
                } else {
                    itemRestoreBtn.gameObject.SetActive(false);
                }
            }
            IAPEvent.Invoke(IAPType.initUI, string.Empty);
        }

        public void UpdateUI() {
            IAPEvent.Invoke(IAPType.updateUI, string.Empty);
        }

        public void UpdateUI(string id) {
            IAPEvent.Invoke(IAPType.updateUI, id);
        }
    }
}
