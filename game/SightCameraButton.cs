/*
 * Acts as a camera shutter button. A left click that hits this object's 2D collider closes the
 * current photo, plays a shutter sound and fades a white flash in and out, after which the photo
 * is shown again and the button reappears. isActive makes further clicks be ignored until the
 * flash finishes.
 */
using UnityEngine;
using System.Collections;

public class SightCameraButton : MonoBehaviour
{
    public AudioSource soundCameraShutter;
    public bool isActive = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

            // Only the first collider the ray meets counts, and it must belong to this object
            // itself.
            if (hit.collider != null)
            {
                if (hit.collider.transform == this.transform)
                {
                    mouseDown();
                }
            }
        }
    }

    void mouseDown()
    {
        if (isActive)
        {
            isActive = false;
            StartCoroutine(flash());
            GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
            soundCameraShutter.Play();
        }
    }

    IEnumerator flash()
    {
        GameObject go = GameObject.Find("SightHandler");
        SightController controller = go.GetComponent<SightController>();
        controller.closePhoto();

        GameObject flashRect = GameObject.Find("FlashRect");
        SpriteRenderer sr = flashRect.GetComponent<SpriteRenderer>();
        float alpha = 0;
        // Alpha moves 4 units per second, so each half of the flash takes about 0.25 s, about half
        // a second in all.
        float changeSpeed = 4;
        while (alpha < 1.0f)
        {
            alpha += Time.deltaTime * changeSpeed;
            alpha = Mathf.Min(alpha, 1);

            sr.color = new Color(1, 1, 1, alpha);

            yield return null;
        }
        while (alpha > 0.0f)
        {
            alpha -= Time.deltaTime * changeSpeed;
            alpha = Mathf.Max(alpha, 0);

            sr.color = new Color(1, 1, 1, alpha);

            yield return null;
        }

        isActive = true;
        GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
        controller.showPhoto();
    }
}
