/*
 * Spawns a randomly chosen male or female figure under PersonContainer and lets it wander inside
 * its parent's trigger area. Start picks a gender, instantiates a model, gives the Rigidbody2D a
 * random velocity and starts a coroutine that re-rolls the velocity after 2 to 4 seconds and then
 * every 5 to 10 seconds. Leaving the parent's collider reverses the velocity. velocityChanged
 * turns the model to face the direction of travel. SetFacebookFriend and SetSocialPinpoint rename
 * the person and show the matching pinpoint, whose scripts read FacebookId and the static
 * MouseDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WalkingPersonScript : MonoBehaviour
{
    public bool AssignedFacebook;
    public bool IsMale;
    public GameObject[] AvailableMales;
    public GameObject[] AvailableFemales;
    public GameObject Person;
    public float maxSpeed = 0.2f;
    private float nextDirectionChange;

    public GameObject Pinpoint;
    public GameObject PersonContainer;
    public GameObject SocialPinpoint;

    public string FacebookId;

    /// <summary>
    /// Static, so one press state is shared by every pinpoint. Each person's Awake clears it.
    /// </summary>
    public static bool MouseDown;

    void Awake()
    {
        MouseDown = false;
    }

    void Start()
    {
        // The object is destroyed here only when both lists are empty. If just one is empty, the
        // gender roll can still pick it, and the else branch below then destroys the object.
        if (AvailableMales == null || AvailableMales.Length == 0)
        {
            if (AvailableFemales == null || AvailableFemales.Length == 0)
            {
                Destroy(gameObject);
                return;
            }
        }

        maxSpeed = 0.15f;

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        GameObject[] arrayToUse = null;

        // Random.Range returns an int from 0 to 9, so values 5 to 9 pick male, giving even odds.
        if (Random.Range(0, 10) >= 5f)
        {
            arrayToUse = AvailableMales;
            IsMale = true;
        }
        else
        {
            arrayToUse = AvailableFemales;
            IsMale = false;
        }

        if (arrayToUse.Length > 0)
        {
            Person = Instantiate(arrayToUse[Random.Range(0, arrayToUse.Length)], PersonContainer.transform);

            Person.transform.localScale = Vector3.one;
            Person.transform.localPosition = Vector3.zero;
            Person.transform.localRotation = Quaternion.Euler(Vector3.zero);

            nextDirectionChange = Random.Range(2f, 4f);
            // Each axis is drawn from -0.15 to 0.15, using the speed set just above.
            GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-maxSpeed, maxSpeed), Random.Range(-maxSpeed, maxSpeed));
            velocityChanged();
            StartCoroutine(changeDirection());
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    void velocityChanged()
    {
        // The angle from straight down runs from 0 to 180 degrees. It is used directly for
        // leftward motion and as 360 minus it for rightward motion. For example, moving right
        // gives 90 and a rotation of 270, and moving left gives a rotation of 90.
        float angle = Vector2.Angle(new Vector2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y), new Vector2(0, -1));

        if (GetComponent<Rigidbody2D>().velocity.x > 0)
        {
            Person.transform.localRotation = Quaternion.Euler(0, 360 - angle, 0);
        }
        else
        {
            Person.transform.localRotation = Quaternion.Euler(0, angle, 0);
        }
    }

    IEnumerator changeDirection()
    {
        while (true)
        {
            yield return Yielders.Get(nextDirectionChange);
            GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-maxSpeed, maxSpeed), Random.Range(-maxSpeed, maxSpeed));
            velocityChanged();

            nextDirectionChange = Random.Range(5f, 10f);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Only exiting the parent's own collider counts, so reversing keeps the person inside that
        // area.
        if (collider.gameObject == transform.parent.gameObject)
        {
            GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity * -1;
            velocityChanged();
        }
    }

    public void SetFacebookFriend(string facebookId, string name)
    {
        AssignedFacebook = true;
        FacebookId = facebookId;
        gameObject.name = "Person - " + name;

        // The pinpoint stays hidden until the 50 by 50 profile picture has loaded.
        Pinpoint.GetComponent<AsyncImageScript>().LoadImage(FacebookMethods.GetPictureURL(facebookId, 50, 50), () =>
        {
            Pinpoint.SetActive(true);
        }, 1f);
    }

    public void SetSocialPinpoint()
    {
        gameObject.name = "Person - Social";
        SocialPinpoint.SetActive(true);
    }
}
