/*
 * Large profile picture on the profile page. SetGender picks the male or female default sprite and
 * passes the gender on to the small image. SetFacebook hides the default sprite and loads the
 * Facebook picture at 512 by 512. Once loaded, it hands the sprite to the small image and notifies
 * the profile page.
 */
using UnityEngine;

public class PassportProfileImage : MonoBehaviour {
    public PassportMyProfilePage ProfilePage;

    public PassportSmallProfileImage SmallImage;
    public bool IsFacebook;
    public SpriteRenderer DefaultSpriteRenderer;
    public GameObject FacebookImageContainer;
    public AsyncImageScript FacebookImageLoader;
    public Sprite MaleSprite;
    public Sprite FemaleSprite;

    public void SetFacebook(string facebookId)
    {
        DefaultSpriteRenderer.gameObject.SetActive(false);
        FacebookImageContainer.SetActive(true);

        // When the container is not active in the hierarchy, the URL and the same callback are
        // stored on the loader with LoadOnStart and LoadInactive set, instead of loading now.
        if (FacebookImageContainer.activeInHierarchy)
        {
            FacebookImageLoader.LoadImage(FacebookMethods.GetPictureURL(facebookId, 512, 512), () =>
                {
                    SmallImage.SetFacebook(FacebookImageLoader.Image.sprite);
                    ProfilePage.ImageLoaded();
                }
            );
        }
        else
        {
            FacebookImageLoader.ImageUrl = FacebookMethods.GetPictureURL(facebookId, 512, 512);
            FacebookImageLoader.LoadInactive = true;
            FacebookImageLoader.LoadOnStart = true;
            FacebookImageLoader.callback = () => {
                SmallImage.SetFacebook(FacebookImageLoader.Image.sprite);
                ProfilePage.ImageLoaded();
            };
        }
    }

    public void SetGender(Gender g)
    {
        DefaultSpriteRenderer.sprite = g == Gender.MALE ? MaleSprite : FemaleSprite;
        SmallImage.SetGender(g);
    }
}
