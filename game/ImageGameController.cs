/*
 * Runs a timed picture-search minigame. A job's image and a list of named rectangular regions are
 * fetched from the server, a clickable collider is placed over each region, and the player must
 * click each named region in turn. Awake reads the job parameters and prepares music and counters,
 * and Start posts the job id and parses the response. The setupGame coroutine then waits for the
 * image before placing the corner markers and colliders and showing the intro. StartGame runs a
 * countdown, after which renderQuestion and Answer alternate, sharing currentQuestion and
 * pendingAnswer, until every question is answered and the end popup appears.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ImageGameController : MonoBehaviour
{
    // Variables that are passed from the calling scene
    public long JobId;
    public long UserJobId;
    public int JobLevel;
    public int SalaryPerItem;
    public int MinSuccessSalary;

    public CashCounterScript CashCounter;
    public MiniGameIntroduction IntroContainer;

    public AudioSource MusicSource;
    public AudioClip[] MusicClips;

    public string JobName;
    public string JobDescription;

    public GameObject CurrentItemContainer;
    public TMPro.TextMeshPro CurrentItemText;

    public AsyncImageScript ImageLoader;
    public AlphaScript ImageContainer;
    public GameObject ImageItemContainer;
    public GameObject ImageItemTemplate;

    public GameObject TopLeftCorner;
    public GameObject TopRightCorner;
    public GameObject BottomLeftCorner;
    public GameObject BottomRightCorner;

    public GameObject Aim;

    /// <summary>
    /// Questions in server order; currentQuestion indexes into this list and only advances after
    /// the highlight of the previous answer finishes.
    /// </summary>
    private IList<ImageGameItem> items;
    /// <summary>
    /// Set from the server's show_dots flag; only the value 1 makes the dots visible.
    /// </summary>
    private bool showDots;
    /// <summary>
    /// Set by the image loader callback; setupGame polls it each frame because the layout needs the
    /// loaded sprite's bounds.
    /// </summary>
    private bool imageLoaded;
    /// <summary>
    /// True only between the end of a question's intro animation and the first Answer call, so
    /// clicks outside that window and repeated clicks are ignored.
    /// </summary>
    private bool pendingAnswer;
    private int currentQuestion;

    void Awake()
    {
        Dictionary<string, string> bundle = ParameterPassing.GetParameterBundle();
        // All five numeric keys must be present, otherwise the fields keep their Inspector values
        // and only the error is logged.
        if (bundle != null && bundle.ContainsKey("job_id") && bundle.ContainsKey("user_job_id") && bundle.ContainsKey("salary_per_item") && bundle.ContainsKey("min_success_salary") && bundle.ContainsKey("job_level"))
        {
            // A value that fails to parse leaves its field at 0, which for the two salary fields
            // then falls through to the defaults below.
            Int64.TryParse(bundle["job_id"], out JobId);
            Int64.TryParse(bundle["user_job_id"], out UserJobId);
            Int32.TryParse(bundle["salary_per_item"], out SalaryPerItem);
            Int32.TryParse(bundle["min_success_salary"], out MinSuccessSalary);
            Int32.TryParse(bundle["job_level"], out JobLevel);

            JobName = bundle["job_name"];
            JobDescription = bundle["description"];
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }

        // Set default parameters if they are not passed
        if (SalaryPerItem == 0)
        {
            // For example, a salary_per_item of "abc" parses to 0 and becomes 20 here.
            SalaryPerItem = 20;
        }

        if (MinSuccessSalary == 0)
        {
            MinSuccessSalary = 200;
        }


        // Start the background music
        MusicSource.clip = MusicClips[UnityEngine.Random.Range(0, MusicClips.Length)];
        MusicSource.enabled = true;

        // Set the counters
        CashCounter.GameTimer.SetTimer(gameObject, 10);
        CashCounter.SetSuccessSalary(MinSuccessSalary, JobLevel);

        GoogleAnalyticsManager.Instance.LogView("ImageGame - " + JobName);
    }

    void Start()
    {
        // Hide the intro container
        IntroContainer.gameObject.SetActive(false);

        // Load items from server
        Dictionary<string, string> postData = new Dictionary<string, string>();
        // The job id is sent as text under the key i; the response is read as a JSON object with
        // success and data fields.
        postData.Add("i", JobId + string.Empty);
        WwwManager.DoPost(WwwManager.API_URL + "get_image_job.php", postData, (string results) =>
        {
            if (results != null)
            {
                IDictionary serialized = (IDictionary)Json.Deserialize(results);

                // A missing success key is treated as failure.
                bool success = serialized.Contains("success") && (bool)serialized["success"];
                if (success)
                {
                    // Get Result
                    IDictionary jsonResult = (IDictionary)serialized["data"];

                    // Create items
                    items = new List<ImageGameItem>();

                    JobName = jsonResult["name"] + string.Empty;
                    // show_dots is parsed as an integer, so 1 shows the dots and any other number
                    // hides them.
                    showDots = int.Parse(jsonResult["show_dots"] + string.Empty) == 1;
                    string imageUrl = jsonResult["image_url"] + string.Empty;

                    // The image loads asynchronously; its callback only sets imageLoaded, and
                    // setupGame waits on that flag before measuring the sprite.
                    ImageLoader.LoadImage(imageUrl, () =>
                    {
                        imageLoaded = true;
                    }, 1);

                    IList questions = (IList)jsonResult["questions"];
                    for (int i = 0; i < questions.Count; i++)
                    {
                        IDictionary question = (IDictionary)questions[i];
                        ImageGameItem item = new ImageGameItem();
                        item.Name = question["name"] + string.Empty;
                        // Region values are parsed with the invariant culture, so a dot is the
                        // decimal separator; setupGame uses them as fractions of the image size.
                        item.TopLeftX = float.Parse(question["top_left_x"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                        item.TopLeftY = float.Parse(question["top_left_y"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                        item.Width = float.Parse(question["width"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                        item.Height = float.Parse(question["height"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                        items.Add(item);
                    }

                    // Started only after all items exist, because setupGame walks the list to
                    // create the colliders.
                    StartCoroutine(setupGame());
                }
                else
                {
                    Debug.LogError("ERROR: NO VALID JSON");
                }
            }
            else
            {
                Debug.LogError("ERROR: NO VALID JSON");
            }
        }, false);
    }

    IEnumerator setupGame()
    {
        // Polled once per frame until the loader callback fires.
        while (!imageLoaded)
        {
            yield return null;
        }

        SpriteRenderer image = ImageLoader.Image;

        // Each corner is the sprite's local extent, turned into a world vector by the sprite
        // transform, divided by its x scale and offset by the loader's position; the top-left
        // corner also anchors every region below.
        Vector3 topLeftWorldPosition = ImageLoader.Image.transform.TransformVector(new Vector3(-image.bounds.extents.x, image.bounds.extents.y, 0)) / ImageLoader.Image.transform.localScale.x;
        topLeftWorldPosition += ImageLoader.transform.position;

        Vector3 topRightWorldPosition = ImageLoader.Image.transform.TransformVector(new Vector3(image.bounds.extents.x, image.bounds.extents.y, 0)) / ImageLoader.Image.transform.localScale.x;
        topRightWorldPosition += ImageLoader.transform.position;

        Vector3 bottomLeftWorldPosition = ImageLoader.Image.transform.TransformVector(new Vector3(-image.bounds.extents.x, -image.bounds.extents.y, 0)) / ImageLoader.Image.transform.localScale.x;
        bottomLeftWorldPosition += ImageLoader.transform.position;

        Vector3 bottomRightWorldPosition = ImageLoader.Image.transform.TransformVector(new Vector3(image.bounds.extents.x, -image.bounds.extents.y, 0)) / ImageLoader.Image.transform.localScale.x;
        bottomRightWorldPosition += ImageLoader.transform.position;

        // Only x and y come from the computed corner; each marker keeps its own z.
        TopLeftCorner.transform.position = new Vector3(topLeftWorldPosition.x, topLeftWorldPosition.y, TopLeftCorner.transform.position.z);
        TopLeftCorner.SetActive(true);

        TopRightCorner.transform.position = new Vector3(topRightWorldPosition.x, topRightWorldPosition.y, TopRightCorner.transform.position.z);
        TopRightCorner.SetActive(true);

        BottomLeftCorner.transform.position = new Vector3(bottomLeftWorldPosition.x, bottomLeftWorldPosition.y, BottomLeftCorner.transform.position.z);
        BottomLeftCorner.SetActive(true);

        BottomRightCorner.transform.position = new Vector3(bottomRightWorldPosition.x, bottomRightWorldPosition.y, BottomRightCorner.transform.position.z);
        BottomRightCorner.SetActive(true);

        ImageContainer.Animate(0, 1, 1);

        float imageWidth = image.bounds.size.x;
        float imageHeight = image.bounds.size.y;

        foreach (ImageGameItem item in items)
        {
            // Fractions become world sizes: with an 8-unit-wide image, TopLeftX 0.25 gives x = 2
            // and Width 0.1 gives width = 0.8.
            float x = imageWidth * item.TopLeftX;
            float y = imageHeight * item.TopLeftY;
            float width = imageWidth * item.Width;
            float height = imageHeight * item.Height;

            GameObject dot = Instantiate(ImageItemTemplate);

            // Parenting happens before the local position and scale are reset, so the clone starts
            // at the container's origin with unit scale.
            dot.transform.parent = ImageItemContainer.transform;

            dot.transform.localPosition = Vector3.zero;
            dot.transform.localScale = Vector3.one;

            dot.name = item.Name;

            if (showDots)
                dot.GetComponent<ImageGameItemScript>().ShowDot();

            BoxCollider2D dotBc2d = dot.GetComponent<BoxCollider2D>();
            // The collider matches the region size, so a click anywhere inside the rectangle hits
            // this object.
            dotBc2d.size = new Vector2(width, height);
            
            // The centre is offset from the top-left corner: continuing the example, x is
            // topLeft.x + 2 + 0.4. The y offsets are subtracted because region coordinates grow
            // downward while world y grows upward.
            dot.transform.position = new Vector3(topLeftWorldPosition.x + x + width / 2, topLeftWorldPosition.y - y - height / 2, ImageItemTemplate.transform.position.z);

            // Answer compares the clicked object with this reference to decide whether the click
            // is correct.
            item.ColliderObject = dot;

            dot.SetActive(true);
        }

        // The intro appears only after every region is placed.
        IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);
    }

    public void StartGame()
    {
        IntroContainer.gameObject.SetActive(false);

        // After a countdown of 3, the first question starts and the music fades from 0.2 to full
        // volume over one second.
        CountdownScript.Start(3, gameObject.transform, () =>
        {
            StartCoroutine(renderQuestion());

            LeanTween.value(gameObject, 0.2f, 1, 1f).setOnUpdate((float val) => MusicSource.volume = val);
        });
    }

    IEnumerator renderQuestion()
    {
        // Once currentQuestion passes the last index the round ends. The earned cash decides
        // success against MinSuccessSalary (for example, 180 against 200 is a failure), and the
        // music fades back to 0.2.
        if (items.Count <= currentQuestion)
        {
            long newSalary = CashCounter.GetCash();
            JobEndedPopup.ShowPopup(gameObject, false, JobLevel, JobId, UserJobId, newSalary, newSalary >= MinSuccessSalary);

            LeanTween.value(gameObject, 1, 0.2f, 1f).setOnUpdate((float val) => MusicSource.volume = val);

            yield break;
        }

        if (currentQuestion > 0)
        {
            // The first question skips this one-second pause.
            yield return Yielders.Get(1);
        }

        // Set all items back to their original z position
        foreach (ImageGameItem item in items)
        {
            item.ColliderObject.transform.localPosition = new Vector3(item.ColliderObject.transform.localPosition.x, item.ColliderObject.transform.localPosition.y, ImageItemTemplate.transform.localPosition.z);
        }

        ImageGameItem targetItem = items[currentQuestion];

        // The label container slides up while the text is swapped, then slides back to the origin
        // below.
        StartCoroutine(SmoothMove(CurrentItemContainer, new Vector3(0, 1, 0), .5f));

        yield return Yielders.Get(1);

        // Start question timer
        CashCounter.GameTimer.SetTimer(gameObject, 10);

        // Changed while the container is raised.
        CurrentItemText.text = targetItem.Name;

        // Bring the current item in front of the other items
        targetItem.ColliderObject.transform.localPosition = new Vector3(targetItem.ColliderObject.transform.localPosition.x, targetItem.ColliderObject.transform.localPosition.y, targetItem.ColliderObject.transform.localPosition.z - 0.1f);

        StartCoroutine(SmoothMove(CurrentItemContainer, Vector3.zero, .5f));

        yield return Yielders.Get(1);

        // Answers are accepted only from this point, right before the question timer starts
        // running.
        pendingAnswer = true;
        CashCounter.GameTimer.StartTimer();
    }

    public void PauseGame()
    {
        // Treated as an answer with no item: a pause during an open question counts as wrong and
        // advances, and with no question open it does nothing.
        Answer(null);
    }

    public void Answer(ImageGameItemScript answeredItem)
    {
        if (pendingAnswer)
        {
            // Cleared first, so a second click during the highlight cannot score again.
            pendingAnswer = false;

            // The aim marker moves to the mouse position in the orthographic camera's world space
            // and keeps its own z.
            Vector3 MousePosition = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            Aim.transform.position = new Vector3(MousePosition.x, MousePosition.y, Aim.transform.position.z);
            Aim.SetActive(true);

            CashCounter.GameTimer.StopTimer();

            AudioHandler.Instance.PlaySecondaryButton(1);

            // Correct only when the clicked object is the current question's collider; the null
            // item from PauseGame is always wrong.
            if (answeredItem != null && answeredItem.gameObject == items[currentQuestion].ColliderObject)
            {
                CashCounter.AddCash(SalaryPerItem);

                AudioHandler.Instance.PlayCorrectSound(1, 0);
            }
            else
            {
                AudioHandler.Instance.PlayWrongSound(1, 0);
            }

            // Highlight the item and continue to the next question
            items[currentQuestion].ColliderObject.GetComponent<ImageGameItemScript>().Highlight(() =>
            {
                // Incremented inside the callback, so items[currentQuestion] still points at the
                // answered item while it is highlighted.
                currentQuestion++;
                StartCoroutine(renderQuestion());
            });
        }
    }

    public IEnumerator SmoothMove(GameObject objectToMove, Vector3 toPosition, float seconds)
    {
        // Progress t runs from 0 toward 1 and is eased by SmoothStep: halfway through, t is 0.5
        // and the object sits exactly midway, while movement slows near both ends.
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.localPosition;

        float t = 0;

        while (elapsedTime < seconds)
        {
            t = elapsedTime / seconds;

            float smoothStep = Mathf.SmoothStep(0, 1, t);

            objectToMove.transform.localPosition = Vector3.Lerp(startingPos, toPosition, smoothStep);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the target, since the loop stops before t reaches 1.
        objectToMove.transform.localPosition = toPosition;
    }
}
