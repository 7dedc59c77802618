/*
 * Base for a two-sided passport spread linked to its neighbours through PreviousPage and NextPage.
 * Forward and Back each flip in two LeanTween steps of FlipTime: first the outgoing half of this
 * spread is squashed to zero width, then the facing half of the neighbour, preset to 0.001 width,
 * is stretched back to full width. While a half flips, its spread sits at z -0.4 instead of -0.1,
 * and the half's child renderers get a sorting order one above the base. Afterwards this spread is
 * deactivated, its halves are reset to full scale, and done is called. With no neighbour, done is
 * called at once.
 */
using UnityEngine;
using System;

public class PassportPage : MonoBehaviour
{
    public static float FlipTime = 0.15f;

    public GameObject LeftPage;
    public GameObject RightPage;

    public PassportPage PreviousPage;
    public PassportPage NextPage;

    public void Back(Action done)
    {
        if (PreviousPage != null)
        {
            // The neighbour's incoming half starts nearly flat, so the second tween opens it out
            // to full width.
            PreviousPage.RightPage.transform.localScale = new Vector3(0.001f, 1f, 1f);
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.4f);
            PreviousPage.gameObject.SetActive(true);

            setContentSortOrder(LeftPage, 1);
            // First step: this spread's LeftPage folds to zero width with an ease-in.
            LeanTween.scaleX(LeftPage, 0f, FlipTime).setEase(LeanTweenType.easeInExpo).setOnComplete(
                () =>
                {
                    setContentSortOrder(LeftPage, 0);
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.1f);

                    // The neighbour is also moved to x and y zero, whatever its previous position.
                    PreviousPage.transform.localPosition = new Vector3(0f, 0f, -0.4f);
                    PreviousPage.gameObject.SetActive(true);

                    setContentSortOrder(PreviousPage.RightPage, 1);
                    LeanTween.scaleX(PreviousPage.RightPage, 1f, FlipTime).setEase(LeanTweenType.easeOutExpo).setOnComplete(
                        () =>
                        {
                            PreviousPage.transform.localPosition = new Vector3(0f, 0f, -0.1f);

                            setContentSortOrder(PreviousPage.RightPage, 0);
                            LeftPage.transform.localScale = Vector3.one;
                            RightPage.transform.localScale = Vector3.one;
                            gameObject.SetActive(false);

                            // Runs only after both tweens have finished, about twice FlipTime (0.3
                            // s) after the call.
                            done();
                        }
                   );
                }
           );
        }
        else
        {
            done();
        }
    }

    /// <summary>
    /// Mirror of Back: RightPage folds away and NextPage.LeftPage opens.
    /// </summary>
    public void Forward(Action done)
    {
        if (NextPage != null)
        {
            NextPage.LeftPage.transform.localScale = new Vector3(0.001f, 1f, 1f);
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.4f);
            NextPage.gameObject.SetActive(true);

            setContentSortOrder(RightPage, 1);
            LeanTween.scaleX(RightPage, 0f, FlipTime).setEase(LeanTweenType.easeInExpo).setOnComplete(
                () =>
                {
                    setContentSortOrder(RightPage, 0);
                    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -0.1f);

                    NextPage.transform.localPosition = new Vector3(0f, 0f, -0.4f);
                    NextPage.gameObject.SetActive(true);

                    setContentSortOrder(NextPage.LeftPage, 1);
                    LeanTween.scaleX(NextPage.LeftPage, 1f, FlipTime).setEase(LeanTweenType.easeOutExpo).setOnComplete(
                        () =>
                        {
                            NextPage.transform.localPosition = new Vector3(0f, 0f, -0.1f);

                            setContentSortOrder(NextPage.LeftPage, 0);
                            LeftPage.transform.localScale = Vector3.one;
                            RightPage.transform.localScale = Vector3.one;
                            gameObject.SetActive(false);

                            done();
                        }
                   );
                }
           );
        }
        else
        {
            done();
        }
    }

    /// <summary>
    /// Adds this page's SetSortingOrder offset when present, so order 1 on a base of 10 becomes 11.
    /// Renderers on go itself are skipped; only its descendants are changed.
    /// </summary>
    private void setContentSortOrder(GameObject go, int order)
    {
        if (GetComponent<SetSortingOrder>() != null)
        {
            order += GetComponent<SetSortingOrder>().sortingOrder;
        }

        Renderer[] components = go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].gameObject != go)
            {
                components[i].sortingOrder = order;
            }
        }
    }
}
