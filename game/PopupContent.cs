/*
 * Hides a popup's content when it is created or enabled, then fades it in. resetEverything sets
 * the scale to zero, turns the Animator off and makes Update hold every child sprite and text at
 * alpha 0. fadeAnimation then turns the Animator on, releases that hold and animates alpha from 0
 * to 1 over 0.02 s through the AlphaScript added in Awake. Unity calls Awake before OnEnable, so
 * the AlphaScript already exists when the first fade starts.
 */
using UnityEngine;
using System.Collections;

public class PopupContent : MonoBehaviour
{
    bool keepSpritesAtValue;
    float spritesValue;

    // ---------------

    public void Awake()
    {
        resetEverything();

        // The object also needs an Animator, which resetEverything reads here and again in
        // OnEnable.
        gameObject.AddComponent<AlphaScript>();
    }

    public void Update()
    {
        if (keepSpritesAtValue)
        {
            // Sprites (alphascript seems to bug when 0 alpha)
            SpriteRenderer[] l_sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int a = 0; a < l_sprites.Length; a++)
            {
                if (l_sprites[a] == null) continue;
                if (!l_sprites[a].tag.Equals("IgnoreAlphaScript"))
                {
                    Color spriteColor = l_sprites[a].color;
                    spriteColor.a = spritesValue;
                    l_sprites[a].color = spriteColor;
                }
            }

            // Texts (alphascript seems to bug when 0 alpha)
            TMPro.TextMeshPro[] l_texts = gameObject.GetComponentsInChildren<TMPro.TextMeshPro>(true);
            for (int a = 0; a < l_texts.Length; a++)
            {
                if (l_texts[a] == null) continue;
                // Texts opt out with a different tag, "IgnoreScale".
                if (!l_texts[a].tag.Equals("IgnoreScale"))
                {
                    Color textColor = l_texts[a].color;
                    textColor.a = spritesValue;
                    l_texts[a].color = textColor;
                }
            }
        }
    }

    public void OnEnable()
    {
        resetEverything();
        FadeInContent();
    }

    public void FadeInContent()
    {
        // First reset everything
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);

        // Start coroutine behind
        StartCoroutine(fadeAnimation(0.001f, 0.02f));
    }

    private IEnumerator fadeAnimation(float delayToFade, float animationTime)
    {
        // After frames, animate popup content
        yield return Yielders.Get(0.0001f);

        // Doing animation by Animator
        gameObject.GetComponent<Animator>().enabled = true;

        // Wait until no other scripts interfere
        yield return Yielders.Get(delayToFade);

        // Continue animation to full alpha
        keepSpritesAtValue = false;
        // Update stops forcing alpha just before AlphaScript takes over, so the two never set
        // alpha in the same frame.
        gameObject.GetComponent<AlphaScript>().Animate(0f, 1f, animationTime);
    }

    private void resetEverything()
    {
        gameObject.GetComponent<Animator>().enabled = false;
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        keepSpritesAtValue = true;
        spritesValue = 0f;
    }
}
