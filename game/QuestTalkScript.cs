/*
 * Plays a scripted conversation beside a character image: Talk stores the lines and a callback and
 * loads the image, slowAnimate then slides the image into the bottom-left corner, and showNextText
 * shows the lines one speech bubble at a time. Each bubble's close callback calls showNextText
 * again, and once the lines run out the image drops out of view and the callback runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestTalkScript : MonoBehaviour {
    
    public AsyncImageScript Image;
    public SpriteRenderer ImageShadow;

    private string[] texts;
    private int currentText;
    private Action callback;

    public void Talk(string imageUrl, string[] texts, Action callback) {
        this.texts = texts;
        this.callback = callback;

        Image.SetPivot(new Vector2(0f, 0f));
        Image.LoadImage(imageUrl, () => {
            StartCoroutine(slowAnimate());
        });
    }

    private IEnumerator slowAnimate() {
        yield return Yielders.Get(0.3f);

        GameObject cameraGameObject = CameraHandler.Instance(gameObject).OrthographicCamera;
        Camera camera = cameraGameObject.GetComponent<Camera>();
        // Viewport (0.03, -0.01) is just right of the left edge and slightly below the bottom, so
        // with the bottom-left pivot set in Talk the image sits at the screen's lower-left corner;
        // z is kept so only x and y move.
        Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0.03f, -0.01f, 0f));
        bottomLeft.z = Image.transform.position.z;

        ImageShadow.transform.localScale = Image.Image.transform.localScale;
        ImageShadow.sprite = Image.Image.sprite;

        LeanTween.move(Image.gameObject, bottomLeft, 1f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => {
            showNextText();
        });
    }

    private void showNextText() {
        if (currentText < texts.Length) {
            SpeechBubble speechBubble = SpeechBubble.Show(texts[currentText], () => {
                showNextText();
            }, false);

            speechBubble.transform.parent = gameObject.transform;
            speechBubble.transform.localScale = Vector3.one;
            Vector3 targetV3 = Image.transform.position;
            // The bubble sits half the sprite's bounds width to the right and 0.4 of its
            // half-height above the image position.
            targetV3.x += Image.Image.bounds.extents.x;
            targetV3.y += Image.Image.bounds.extents.y * 0.4f;

            Camera camera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

            speechBubble.transform.position = targetV3;

            currentText++;
        } else {
            Vector3 pos = Image.transform.position;
            // Moves the image 10 world units down over 0.5 seconds; the callback runs only after
            // this tween completes.
            pos.y -= 10f;
            LeanTween.move(Image.gameObject, pos, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
                if (callback != null) {
                    callback();
                }
            });
        }
    }
}
