/*
 * Generic text dialog opened through the static Show call. Show stores the title, message, button
 * labels and callbacks in static fields and loads the TextPopup scene additively, and the instance
 * in that scene reads those fields when it starts. Because the fields are static, a second Show
 * before the first popup closes replaces the texts and callbacks of the popup on screen, and
 * Update copies the texts again every frame. Yes or no runs its callback, then Close plays the
 * close animation and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TextPopupScript : MonoBehaviour
{
    public GameObject Content;
    public TextMeshPro TitleText;
    public TextMeshPro MessageText;
    public TextMeshPro YesButtonText;
    public TextMeshPro OkButtonText;
    public TextMeshPro NoButtonText;
    public GameObject OneButtonsContainer;
    public GameObject TwoButtonsContainer;
    
    private static string Title;
    private static string Text;
    private static string YesText;
    private static string NoText;

    private static System.Action YesCallback;
    private static System.Action NoCallback;

    /// <summary>
    /// Leaving the no text null gives a single OK button that shows the yes text; any non-null no
    /// text gives two buttons.
    /// </summary>
    public static void Show(string title, string text, string yesButton, System.Action yesCallback = null, string noButton = null, System.Action noCallback = null)
    {
        Title = title;
        Text = text;
        YesText = yesButton;
        YesCallback = yesCallback;
        NoText = noButton;
        NoCallback = noCallback;

        SceneManager.LoadScene("TextPopup", LoadSceneMode.Additive);
    }

    void Start()
    {
        int orderIndex = 200;

        if (PopupsManager.Instance != null && PopupsManager.Instance.Popups.Count > 0)
        {
            // The popup sorts above the topmost registered popup: if that one has order 300, this
            // one gets 400. With no popups registered, it uses 200.
            orderIndex = PopupsManager.Instance.Popups[PopupsManager.Instance.Popups.Count - 1].GetComponent<SetSortingOrder>().sortingOrder + 100;
        }

        gameObject.AddComponent<SetSortingOrder>().sortingOrder = orderIndex;

        transform.position = new Vector3(transform.position.x, transform.position.y, -6);
        TitleText.text = Title;
        MessageText.text = Text;
        YesButtonText.text = YesText;
        OkButtonText.text = YesText;

        if (NoText != null)
        {
            NoButtonText.text = NoText;
            TwoButtonsContainer.SetActive(true);
            OneButtonsContainer.SetActive(false);
        }
        else 
        {
            TwoButtonsContainer.SetActive(false);
            OneButtonsContainer.SetActive(true);
        }
        
        Content.SetActive(true);
    }

    public void Update()
    {
        transform.localPosition = new Vector3(CameraHandler.Instance(gameObject).transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        TitleText.text = Title;
        MessageText.text = Text;
        YesButtonText.text = YesText;
        OkButtonText.text = YesText;

        if (NoText != null)
        {
            NoButtonText.text = NoText;
        }
    }

    public void YesClicked()
    {
        if (YesCallback != null) YesCallback();
        Close();
    }

    public void NoClicked()
    {
        if (NoCallback != null) NoCallback();
        Close();
    }

    public void Close()
    {
        Content.GetComponent<Animator>().SetBool("close", true);
        StartCoroutine(closeSlow());
    }

    public IEnumerator closeSlow()
    {
        // Waits 0.6 seconds so the close animation can play before the object is destroyed.
        yield return Yielders.Get(0.6f);
        Destroy(gameObject);
    }
}
