/*
 * Sets up an in-app store with three consumable point packs, fills the shop labels, and grants
 * points when the store reports a purchase. Start fills the labels and starts store setup.
 * InitializePurchasing registers the product ids and starts setup; OnInitialized later stores the
 * controller and extension provider. Buy requests pass through BuyProductID only after those two
 * statics are set. ProcessPurchase adds points to the shared GlobalControl state and saves them.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace CompleteProject
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public Text PPointsText1, PPointsText2, PPointsText3, PPointsText4;
        public Text PPriceText1, PPriceText2, PPriceText3, PPriceText4;
        /// <summary>
        /// Static, so the controller outlives this component and is shared by every Purchaser; a
        /// later scene's Start sees it already set and skips setup.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;
        public static string product_2nd_points = "product_2nd_points";
        public static string product_3rd_points = "product_3rd_points";
        public static string product_5th_points = "product_5th_points";

        // Use this for initialization
        private void Start()
        {
            if(PPriceText1 != null)
            {
                PPointsText1.text = "200";
            }
            PPointsText2.text = "2000";
            PPointsText3.text = "5000";
            PPointsText4.text = "15000";
            if(PPriceText1 != null)
            {
                // The localized text holds a literal backslash-n pair, which is swapped for a real
                // line break so the label wraps.
                PPriceText1.text = Localization.Locale.CurrentLanguageStrings["watchad"].Replace("\\n",string.Empty + '\n');
            }
            PPriceText2.text = "0.99 GBP";
            PPriceText3.text = "1.99 GBP";
            PPriceText4.text = "2.99 GBP";

            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }
            // Setup is asynchronous: UnityPurchasing.Initialize returns at once, and the result
            // arrives later through OnInitialized or OnInitializeFailed.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(product_2nd_points, ProductType.Consumable);
            builder.AddProduct(product_3rd_points, ProductType.Consumable);
            builder.AddProduct(product_5th_points, ProductType.Consumable);

            UnityPurchasing.Initialize(this, builder);
        }
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
        public void Buy2ndPoints()
        {
            BuyProductID(product_2nd_points);
        }
        public void Buy3rdPoints()
        {
            BuyProductID(product_3rd_points);
        }
        public void Buy4thPoints()
        {
            // Requests the 15000-point product id, the same one ProcessPurchase credits with
            // 15000.
            BuyProductID(product_5th_points);
        }
        /// <summary>
        /// Does nothing until setup has finished, or when the id is unknown to the store or cannot
        /// be bought; the result of the purchase then comes back through ProcessPurchase or
        /// OnPurchaseFailed.
        /// </summary>
        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                return;
            }
            // Restoring goes through the Apple extension, so only iOS and macOS players try it;
            // other platforms only log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
        /// <summary>
        /// Maps the bought id to a point grant: product_2nd_points gives 2000, product_3rd_points
        /// 5000, product_5th_points 15000. For example, buying product_3rd_points with 100 points
        /// leaves 5100 points, saved at once.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, product_2nd_points, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GlobalControl.control.xPoints += 2000;
                GlobalControl.control.SavePointsAndGameSettings();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, product_3rd_points, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GlobalControl.control.xPoints += 5000;
                GlobalControl.control.SavePointsAndGameSettings();
            }
             else if (String.Equals(args.purchasedProduct.definition.id, product_5th_points, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GlobalControl.control.xPoints += 15000;
                GlobalControl.control.SavePointsAndGameSettings();
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
            // Complete is returned for unknown ids too, so the store closes every transaction it
            // hands over, whether or not points were granted.
            return PurchaseProcessingResult.Complete;
        }
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
