/*
 * Shows the detail popup for one newspaper job. Show fills the name, description, pressure sprites
 * and diplomas, then fades the dark overlay in. Hide fades the overlay out and sets the animator's
 * Hide flag, and Hidden deactivates the object. Apply hides the popup and forwards to the job
 * item.
 */
using TMPro;
using UnityEngine;

public class JobNewsJobPopup : MonoBehaviour
{
    public JobNewsJobPrefab JobItem;
    public TextMeshPro JobName, JobDescription;
    public SpriteRenderer JobPreassureBg, JobPreassure;
    public JobNewsJobDiplomas Diplomas;
    public Sprite[] PreassureBgs;
    public Sprite[] Preassures;
    public SingleAlphaScript DarkOverlay;

    void Clicked()
    {
        Hide();
    }

    public void Apply()
    {
        Hide();
        JobItem.Apply();
    }

    public void Show(Job j, JobNewsJobPrefab jobItem)
    {
        PlayerPrefs.SetInt("JOB_NEWS_POPUP_SHOWN", 1);
        TutorialScript.Instance.Refresh();
        JobItem = jobItem;
        JobName.text = j.getName();
        JobDescription.text = j.DescriptionShort;

        // SearchPreassure is 1-based: a value of 1 picks entry 0 of both sprite arrays.
        JobPreassureBg.sprite = PreassureBgs[j.SearchPreassure - 1];
        JobPreassure.sprite = Preassures[j.SearchPreassure - 1];

        // jobApplied is not passed, so it defaults to false and every chain marker is refreshed.
        Diplomas.Set(j.JobLevel, j.JobPlayedBefore, j.DiplomaSuccess, j.JobChainId > 0, j.JobChainJob1Played, j.JobChainJob2Played, j.JobChainJob3Played, j.JobChainJob1Success, j.JobChainJob2Success, j.JobChainJob3Success);

        // Animate alpha
        gameObject.SetActive(true);
        DarkOverlay.Animate(0, 1f, 0.5f);
        GetComponent<Animator>().SetBool("Hide", false);
    }

    public void Hide()
    {
        DarkOverlay.Animate(1f, 0, 0.5f);
        GetComponent<Animator>().SetBool("Hide", true);
    }

    void Hidden()
    {
        gameObject.SetActive(false);
    }
}
