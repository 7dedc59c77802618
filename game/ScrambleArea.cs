/*
 * Controls one letter tile in a word grid, selected when a trigger tagged "MousePoint" enters it.
 * If the tile is unmarked and the ScrambleController reports it adjacent to the last tile, entry
 * appends its letter to the controller's word, marks it orange and enlarges it. It then records
 * its grid coordinates and itself as the last selected area. unmark, reset and makeGreen undo the
 * marking, and each shrinks the tile back to its starting scale.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class ScrambleArea : MonoBehaviour
{

    public ScrambleController Controller;

    public string Letter = "";

    public TextMeshPro LetterText;

    public Sprite whiteSprite;

    public Sprite greenSprite;

    public Sprite orangeSprite;

    public int xCoord;

    public int yCoord;

    [HideInInspector]
    public bool isMarked = false;

    private SpriteRenderer sr;

    private Vector3 originalScale;

    private Vector3 largeScale;

    private AudioSource audioSource;

    // Use this for initialization
    void Awake()
    {
        this.audioSource = this.GetComponent<AudioSource>();
        this.sr = this.GetComponent<SpriteRenderer>();
        originalScale = this.gameObject.transform.localScale;
        largeScale = this.gameObject.transform.localScale;
        // Both scales start from the tile's starting scale, and the large one is 10% bigger in x
        // and y with z unchanged.
        largeScale.Scale(new Vector3(1.1f, 1.1f, 1.0f));
    }

    public void randomizeLetter()
    {
        this.Letter = this.Controller.getNextLetter();
        this.LetterText.text = this.Letter;
    }

    private void OnTriggerEnter2D(Collider2D otherObj)
    {
        if (!isMarked && otherObj.gameObject.tag.Equals("MousePoint"))
        {
            if (this.Controller.lastSelectedArea == null)
            {
                // No last selected area means a new word is starting, so the controller clears
                // earlier selections first.
                this.Controller.deselectAll();
            }
            if (this.Controller.isAdjacentToLast(xCoord, yCoord))
            {
                // Pitch rises with the letters already in the word; with 3 letters it plays at
                // 1.3.
                audioSource.pitch = 1.0f + ((float)this.Controller.word.Length * 0.1f);
                audioSource.Play();
                this.Controller.addLetter(Letter);
                this.isMarked = true;
                sr.sprite = orangeSprite;
                StartCoroutine(scaleUp());
                this.Controller.setLastCoords(xCoord, yCoord);
                this.Controller.lastSelectedArea = this;
            }
        }
    }

    public void unmark()
    {
        this.isMarked = false;
        StartCoroutine(scaleDown());
    }

    public void reset()
    {
        isMarked = false;
        sr.sprite = whiteSprite;
        StartCoroutine(scaleDown());
    }

    public void makeGreen()
    {
        // Only a marked tile turns green, and then reverts to white later through makeNormal.
        if (isMarked)
        {
            SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
            sprite.sprite = this.greenSprite;
            StartCoroutine(makeNormal());
        }
    }

    private IEnumerator makeNormal()
    {
        // isMarked is cleared at once, so if the tile is selected again during the wait, the later
        // reset is skipped and its new orange marking stays.
        this.isMarked = false;
        yield return Yielders.Get(1.0f);
        if (!this.isMarked)
        {
            reset();
        }

    }

    private void OnTriggerExit2D(Collider2D otherObj)
    {
        if (otherObj.gameObject.tag == "MousePoint" && isMarked)
        {
            if (this.Controller.isAdjacentToLast(xCoord, yCoord))
            {
            }
        }
    }

    private IEnumerator scaleUp()
    {
        // LeanTween animates the scale over 0.3 s, so the coroutine yields only once.
        LeanTween.scale(this.gameObject, largeScale, 0.3f).setEase(LeanTweenType.easeOutExpo);
        yield return null;
    }

    private IEnumerator scaleDown()
    {
        LeanTween.scale(this.gameObject, originalScale, 0.3f).setEase(LeanTweenType.easeOutExpo);
        yield return null;
    }

}
