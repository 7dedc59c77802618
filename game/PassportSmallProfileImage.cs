/*
 * Small copy of the profile picture. It shows a gender default sprite, or a Facebook sprite scaled
 * uniformly to match the default sprite's size.
 */
using UnityEngine;

public class PassportSmallProfileImage : MonoBehaviour
{
    public SpriteRenderer DefaultSpriteRenderer;
    public GameObject FacebookImageContainer;
    public SpriteRenderer FacebookImage;
    public Sprite MaleSprite;
    public Sprite FemaleSprite;

    public void SetFacebook(Sprite s)
    {
        DefaultSpriteRenderer.gameObject.SetActive(false);
        FacebookImageContainer.SetActive(true);

        //fix not defined bounds
        FacebookImage.transform.localScale = Vector3.one;
        FacebookImage.sprite = s;

        // Portrait pictures are fitted by height and others by width, using bounds measured at
        // unit scale. For example, a default 2 units tall and a picture 4 units tall give a scale
        // of 0.5.
        if (s.texture.width < s.texture.height)
        {
            FacebookImage.transform.localScale = new Vector3(DefaultSpriteRenderer.bounds.size.y / FacebookImage.bounds.size.y,
                DefaultSpriteRenderer.bounds.size.y / FacebookImage.bounds.size.y, 1f);
        }
        else
        {
            FacebookImage.transform.localScale = new Vector3(DefaultSpriteRenderer.bounds.size.x / FacebookImage.bounds.size.x,
                DefaultSpriteRenderer.bounds.size.x / FacebookImage.bounds.size.x, 1f);
        }
    }

    public void SetGender(Gender g)
    {
        DefaultSpriteRenderer.sprite = g == Gender.MALE ? MaleSprite : FemaleSprite;
    }
}
