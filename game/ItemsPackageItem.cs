using UnityEngine;

/// <summary>
/// Passes its package type and controller to its buy button.
/// </summary>
public class ItemsPackageItem : MonoBehaviour
{
    public ItemsPackagePopup PackagesController;

    public AsyncImageScript PackageImage;

    public IAPTypes IAPType;

    public ItemsPackageBuyButton BuyButton;

    public void Start()
    {
        // set the iap type to the buy button
        BuyButton.IAPType = IAPType;
        // Done in Start, so the button is ready only after this item's Start has run.
        BuyButton.PackagesController = PackagesController;
    }
}
