/*
 * Drives one answer button of the quiz. It holds an Answer, shows its text on a child TextMeshPro,
 * and switches its SpriteRenderer between normal, correct, incorrect and faded sprites.
 * QuestionController calls SetAnswer for each new question, fades wrong answers through
 * markAsRemoved and reveals the right one through colorIfCorrect, while a click is reported back
 * through answered.
 */
using UnityEngine;

public class QuestionAnswer : MonoBehaviour
{
    private bool isClicked = false;

    [HideInInspector]
    public bool hasBeenRemoved = false;

    [HideInInspector]
    public bool isCorrectAnswer = false;

    public Sprite normalSprite;

    public Sprite correctSprite;

    public Sprite incorrectSprite;

    public Sprite fadedSprite;

    [HideInInspector]
    public int number;

    private Answer answer;

    public void SetAnswer(Answer a) {
        // Resets first so that a sprite or click state left from the previous question does not
        // carry over.
        reset();

        this.answer = a;

        TMPro.TextMeshPro textMesh = this.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
        textMesh.text = a.answer;
    }

    public bool isCorrect() {
        return answer.correct;
    }

    public void reset() {
        SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();
        renderer.sprite = normalSprite;

        hasBeenRemoved = false;
        isClicked = false;
    }

    public void markAsRemoved() {
        SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();
        renderer.sprite = fadedSprite;

        hasBeenRemoved = true;
    }

    public void colorIfCorrect() {
        if (answer == null || answer.correct) {
            SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();
            renderer.sprite = correctSprite;
        }
    }

    public void Clicked() {
        // A button accepts one click per question and a faded button never responds; reset clears
        // both flags.
        if (!isClicked && !hasBeenRemoved) {
            GameObject questionHandler = GameObject.Find("QuestionHandler");
            QuestionController controller = questionHandler.GetComponent<QuestionController>();
            // The controller's mayClick is false between questions and while an image loads, so an
            // early click is ignored and the button stays unmarked.
            if (!controller.mayClick) {
                return;
            }

            SpriteRenderer renderer = this.gameObject.GetComponent<SpriteRenderer>();

            if (answer != null && answer.correct) {
                renderer.sprite = correctSprite;
            }
            else {
                renderer.sprite = incorrectSprite;
            }

            isClicked = true;

            controller.answered(answer.correct);
        }
    }
}
