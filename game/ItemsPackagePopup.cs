/*
 * Shows a popup of item packages. On start it switches to a loading view, posts to the package
 * endpoint, and loads each returned package's image into the preset slot with the same index. Once
 * every slot that got data has reported its image, enableContent slides the content in, turns on
 * scrolling and swiping, and jumps to the page chosen from the response's user_no. A null response
 * destroys the whole popup object. Scrolling is blocked while the loading view shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemsPackagePopup : MonoBehaviour {
    public GameObject PopupContent;
    public GameObject LoadingContainer;
    public ListScrollScript ScrollContent;
    public ItemsPackageItem[] ItemsPackages;

    public GameObject PurchaseCancelledContainer;
    public ShopPurchaseCompletedScript PurchaseCompletedContainer;
    /// <summary>
    /// Captured in Start before any tween, because HideLoadingAnimation scales the loading view to
    /// zero and ShowLoading has to restore the original size.
    /// </summary>
    private Vector3 loadingScale = Vector3.one;

    public void Start () {
        loadingScale = LoadingContainer.gameObject.transform.localScale;
        LoadingContainer.SetActive(true);
        PopupContent.SetActive(false);
        StartCoroutine(LoadPackages());
	}

    /// <summary>
    /// Starts the post and yields one frame; the reveal logic runs in the callback. The this !=
    /// null checks work because Unity treats a destroyed component as null, so a popup closed while
    /// the request was pending is left alone.
    /// </summary>
    IEnumerator LoadPackages() {
        float time = Time.time;

        Dictionary<string, string> dict = new Dictionary<string, string>();

        WwwManager.DoPost(WwwManager.API_URL + "get_item_packages.php", dict, delegate(string results) {
            if(results == null) {
                if(this != null) {
                    Destroy(this.gameObject);
                }
                return;
            }

            if(this != null) {
                IDictionary resultsDict = (IDictionary) MiniJSON.Json.Deserialize(results);
                IDictionary resultsData = (IDictionary) resultsDict["data"];
                IList packages = (IList)resultsData["packages"];
             
                int package_no = 0;
                int.TryParse(resultsData["user_no"] + "", out package_no);
                // user_no is used as a 1-based page number: "3" gives index 2. Zero, negative or
                // unparseable values give 0, and enableContent then stays on the first page.
                package_no = package_no > 0 ? package_no - 1 : 0;

                int imagesLoaded = 0;
                // Packages beyond the number of slots load no image, so they are not counted. With
                // no packages or no slots, no image callback will ever fire, so the content is
                // revealed at once.
                int imagesExpected = Mathf.Min(packages.Count, this.ItemsPackages.Length);
                if(imagesExpected == 0) {
                    StartCoroutine(enableContent(package_no));
                }
                
                for(int i = 0; i < packages.Count; i++) {
                    IDictionary itemPackage = (IDictionary) packages[i];
                    if(i <= this.ItemsPackages.Length - 1) {
                        var packageImageUrl = itemPackage["image_url"] + "";
                        this.ItemsPackages[i].PackageImage.LoadImage(packageImageUrl, delegate {
                            imagesLoaded++;
                            // Content is revealed only when every package that has a slot has
                            // loaded, so an image that never reports back leaves the loading
                            // state showing.
                            if(imagesLoaded == imagesExpected) {
                                StartCoroutine(enableContent(package_no));
                            }
                        });
                    }
                }
            }

        }, false);



        yield return null;
    }

    IEnumerator enableContent(int goToPage) {
        yield return Yielders.Get(0.5f);

        // The content starts 15 units low and eases up to y 0 over half a second. Scrolling and
        // swiping are enabled only after that tween has finished.
        PopupContent.transform.localPosition = new Vector3(0, -15, 0);
        LoadingContainer.SetActive(false);
        PopupContent.SetActive(true);

        float time = 0.5f;
        LeanTween.moveLocalY(PopupContent, 0, time).setEase(LeanTweenType.easeInOutSine);
        yield return Yielders.Get(time);


        ScrollContent.enabled = true;
        SwipePagesScript SwipeController = ScrollContent.GetComponent<SwipePagesScript>();
        SwipeController.enabled = true;

        // The list already starts on page 0, so it animates only to a later page, using the slot
        // object at that index.
        if(goToPage > 0) {
            StartCoroutine(SwipeController.AnimateToPage(ItemsPackages[goToPage].gameObject));
        }
    }

    public void ShowPurchaseCancelled() {
        PurchaseCancelledContainer.SetActive(true);
        PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", false);
    }

    public void ShowPurchaseCompleted() {
        StartCoroutine(PurchaseCompletedContainer.Show());
    }

    public void HideLoading() {
        ScrollContent.AllowScroll = true;

        Vector3 ToPosition = new Vector3(0, -10, LoadingContainer.gameObject.transform.localPosition.z);

        StartCoroutine(HideLoadingAnimation(ToPosition));
    }

    public IEnumerator HideLoadingAnimation(Vector3 ToPosition) {
        float animTime = 0.58f;
        LeanTween.move(LoadingContainer.gameObject, ToPosition, animTime).setEase(LeanTweenType.easeInOutCubic);
        LeanTween.scale(LoadingContainer.gameObject, Vector3.zero, animTime).setEase(LeanTweenType.easeOutCubic);
        yield return Yielders.Get(animTime);

        LoadingContainer.SetActive(false);
    }

    public void ShowLoading() {
        LoadingContainer.SetActive(true);
        LoadingContainer.gameObject.transform.localScale = loadingScale;
        ScrollContent.AllowScroll = false;
        LoadingContainer.gameObject.transform.position = new Vector3(0, 0, LoadingContainer.gameObject.transform.position.z);
    }

    /// <summary>
    /// Only when the scroll list still has a spring joint is the list disabled and the joint
    /// destroyed; otherwise nothing changes.
    /// </summary>
    public void Closing() {
        if(ScrollContent.springJoint != null) {
            ScrollContent.enabled = false;
            Destroy(ScrollContent.springJoint);
        }
    }
}
