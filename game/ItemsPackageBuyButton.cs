/*
 * Buys the in-app package chosen by IAPType and reports the result through the package popup.
 * Clicked does nothing when IAPManager or the product is missing; otherwise the popup shows its
 * loading state until the purchase callback returns, then shows either the completed or the
 * cancelled message.
 */
using UnityEngine;

public class ItemsPackageBuyButton : MonoBehaviour
{
    public ItemsPackagePopup PackagesController;

    public IAPTypes IAPType;

    public void Clicked()
    {
        if(IAPManager.Instance != null)
        {
            IAPBpProduct product = IAPManager.Instance.GetProduct(IAPType);
            if(product != null)
            {
                PackagesController.ShowLoading();
                IAPManager.Buy(product.ProductId, delegate (bool success, string msg)
                {
                    Debug.Log(msg);
                    PackagesController.HideLoading();
                    Debug.Log(msg);

                    if(success)
                    {
                        int itemId = 0;
                        // Package sizes map to item ids 93 to 96; any other IAPType leaves 0 and
                        // no item is put into the results.
                        switch(IAPType)
                        {
                            case IAPTypes.PackageSmall:
                                itemId = 93;
                                break;
                            case IAPTypes.PackageMedium:
                                itemId = 94;
                                break;
                            case IAPTypes.PackageLarge:
                                itemId = 95;
                                break;
                            case IAPTypes.PackageUltra:
                                itemId = 96;
                                break;
                        }
                        if(itemId > 0)
                        {
                            ParameterPassing.PutResult("only_show_item", "" + itemId);
                        }
                        // The hide callback is set before ShowPurchaseCompleted so dismissing the
                        // completed message also closes the popup through PopupsManager.
                        PackagesController.PurchaseCompletedContainer.HideCallback = delegate ()
                        {
                            if(PopupsManager.Instance != null)
                            {
                                PopupsManager.Instance.ClosePopup(null);
                            }
                        };
                        PackagesController.ShowPurchaseCompleted();
                    }
                    else
                    {
                        PackagesController.ShowPurchaseCancelled();
                    }
                });
            }
        }
    }
}
