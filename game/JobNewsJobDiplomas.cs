/*
 * Fills the diploma area of a job popup in one of two layouts: three diplomas for a job chain, or
 * a single diploma for a regular job. For a chain, each diploma shows its success or failed
 * variant, and played jobs get a success or failed marker. The current level's diploma is enlarged
 * and moved to y = 0, and unplayed others are dimmed. Before each highlight, ResetChainDiplomas
 * restores the scale, position and alpha captured on first use, so repeated Set calls on the same
 * popup don't pile up changes.
 */
using UnityEngine;

public class JobNewsJobDiplomas : MonoBehaviour
{
    public GameObject JobChainDiplomas;
    public GameObject JobDiplomas;


    [Header("Job chain")]
    public GameObject Job1Diploma;
    public GameObject Job1DiplomaSuccess;
    public GameObject Job1DiplomaFailed;
    public GameObject Job1Success;
    public GameObject Job1Failed;
    public GameObject Job2Diploma;
    public GameObject Job2DiplomaSuccess;
    public GameObject Job2DiplomaFailed;
    public GameObject Job2Success;
    public GameObject Job2Failed;
    public GameObject Job3Diploma;
    public GameObject Job3DiplomaSuccess;
    public GameObject Job3DiplomaFailed;
    public GameObject Job3Success;
    public GameObject Job3Failed;

    [Header("Regular job")]
    public SpriteRenderer JobDiploma;
    public GameObject JobSuccess;
    public GameObject JobFailed;


    [Header("Sprites")]
    public Sprite[] SuccessDiplomas;
    public Sprite[] FailDiplomas;

    /// <summary>
    /// Captured once, on the first ResetChainDiplomas call; indices 0 to 2 match Job1Diploma to
    /// Job3Diploma.
    /// </summary>
    private Vector3[] defaultDiplomaScales;
    private Vector3[] defaultDiplomaPositions;
    private float[] defaultDiplomaAlphas;

    public void Set(int jobLevel, bool jobPlayed, bool jobSuccess, bool isJobChain,
        bool job1Played, bool job2Played, bool job3Played,
        bool job1Success, bool job2Success, bool job3Success,
        bool jobApplied = false)
    {
        if (isJobChain)
        {
            JobDiplomas.SetActive(false);
            JobChainDiplomas.SetActive(true);

            // The variant follows only the success flag, so an unplayed chain job shows its failed
            // variant.
            Job1DiplomaSuccess.SetActive(job1Success);
            Job1DiplomaFailed.SetActive(!job1Success);

            Job2DiplomaSuccess.SetActive(job2Success);
            Job2DiplomaFailed.SetActive(!job2Success);

            Job3DiplomaSuccess.SetActive(job3Success);
            Job3DiplomaFailed.SetActive(!job3Success);

            // A job's marker is updated unless it is the current level and applied but not yet
            // played; in that case it keeps its earlier state. For jobLevel 2, applied and
            // unplayed, only jobs 1 and 3 are updated. JobNewsJobPopup.Show leaves jobApplied
            // false, so there all three are updated.
            if (jobLevel != 1 || !jobApplied || jobPlayed)
            {
                Job1Success.SetActive(job1Played && job1Success);
                Job1Failed.SetActive(job1Played && !job1Success);
            }
            if (jobLevel != 2 || !jobApplied || jobPlayed)
            {
                Job2Success.SetActive(job2Played && job2Success);
                Job2Failed.SetActive(job2Played && !job2Success);
            }
            if (jobLevel != 3 || !jobApplied || jobPlayed)
            {
                Job3Success.SetActive(job3Played && job3Success);
                Job3Failed.SetActive(job3Played && !job3Success);
            }

            // Resets before highlighting so the enlargement and dimming from an earlier Set don't
            // stay on other diplomas.
            ResetChainDiplomas();

            switch (jobLevel)
            {
                case 1:
                    // The current level's diploma is scaled to 0.22 and moved to y = 0, keeping
                    // its x and z.
                    Job1Diploma.transform.localScale = new Vector3(0.22f, 0.22f, 1f);
                    Job1Diploma.transform.localPosition = new Vector3(Job1Diploma.transform.localPosition.x, 0f, Job1Diploma.transform.localPosition.z);
                    // Unplayed other chain jobs are dimmed to alpha 0.4; played ones keep the
                    // captured default alpha.
                    if (!job2Played)
                    {
                        Job2Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    if (!job3Played)
                    {
                        Job3Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    break;
                case 2:
                    Job2Diploma.transform.localScale = new Vector3(0.22f, 0.22f, 1f);
                    Job2Diploma.transform.localPosition = new Vector3(Job2Diploma.transform.localPosition.x, 0f, Job2Diploma.transform.localPosition.z);
                    if (!job1Played)
                    {
                        Job1Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    if (!job3Played)
                    {
                        Job3Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    break;
                case 3:
                    Job3Diploma.transform.localScale = new Vector3(0.22f, 0.22f, 1f);
                    Job3Diploma.transform.localPosition = new Vector3(Job3Diploma.transform.localPosition.x, 0f, Job3Diploma.transform.localPosition.z);
                    if (!job1Played)
                    {
                        Job1Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    if (!job2Played)
                    {
                        Job2Diploma.GetComponent<AlphaScript>().alpha = 0.4f;
                    }
                    break;
            }
        }
        else
        {
            JobChainDiplomas.SetActive(false);
            JobDiplomas.SetActive(true);

            // Markers are cleared first so a reused popup doesn't keep the previous job's marker
            // when the next job isn't played.
            JobSuccess.SetActive(false);
            JobFailed.SetActive(false);

            // Both sprite arrays are indexed by jobLevel - 1, so level 1 uses entry 0, and
            // jobLevel must be at least 1 and within the array length.
            if (jobSuccess)
            {
                JobDiploma.sprite = SuccessDiplomas[jobLevel - 1];
            }
            else
            {
                JobDiploma.sprite = FailDiplomas[jobLevel - 1];
            }

            if (!jobApplied && jobPlayed)
            {
                JobSuccess.SetActive(jobSuccess);
                JobFailed.SetActive(!jobSuccess);
            }
        }
    }

    private void ResetChainDiplomas()
    {
        GameObject[] diplomas = { Job1Diploma, Job2Diploma, Job3Diploma };
        if (defaultDiplomaScales == null)
        {
            defaultDiplomaScales = new Vector3[diplomas.Length];
            defaultDiplomaPositions = new Vector3[diplomas.Length];
            defaultDiplomaAlphas = new float[diplomas.Length];
            for (int i = 0; i < diplomas.Length; i++)
            {
                defaultDiplomaScales[i] = diplomas[i].transform.localScale;
                defaultDiplomaPositions[i] = diplomas[i].transform.localPosition;
                defaultDiplomaAlphas[i] = diplomas[i].GetComponent<AlphaScript>().alpha;
            }
        }
        for (int i = 0; i < diplomas.Length; i++)
        {
            diplomas[i].transform.localScale = defaultDiplomaScales[i];
            diplomas[i].transform.localPosition = defaultDiplomaPositions[i];
            diplomas[i].GetComponent<AlphaScript>().alpha = defaultDiplomaAlphas[i];
        }
    }
}
