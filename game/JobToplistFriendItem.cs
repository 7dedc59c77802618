/*
 * Fills one toplist row from a JobToplistFriend and animates it. SetFriend sets the name,
 * earnings, rank, picture, crown, diploma and player highlight, and slides the top four rows in
 * from the right. ReloadCachedMovedFriend refreshes a row after the list has been re-sorted.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class JobToplistFriendItem : MonoBehaviour {
    public JobToplistFriend Friend;

    public GameObject Crown;
    public GameObject MeBackground;
    public GameObject Diploma;
    public TextMeshPro PositionText;
    public TextMeshPro NameText;
    public TextMeshPro EarnedText;
    public AsyncImageScript Image;



    public Vector3 originalPosition;

    public IEnumerator animate(int position) {
        // Ranks 1 to 4 start 0.2 seconds apart: rank 1 at once, rank 4 after 0.6 seconds.
        if(position <= 4) {
            yield return Yielders.Get((position - 1) * 0.2f);
        }

        float time = 0.5f;
        float animationStartTime = Time.time;
        while(Time.time < animationStartTime + time) {
            // Lerps from the current position instead of a fixed start, so the row moves fast at
            // first and slows near the target before the final snap.
            transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, (Time.time - animationStartTime) / time);
            yield return null;
        }

        transform.localPosition = originalPosition;
        yield return null;
    }

    public void SetFriend(JobToplistFriend f) {
        Friend = f;
        NameText.text = f.Name;
        TextMeshProAnimator.Init(EarnedText.gameObject, f.Earned, 1.0f);
        PositionText.text = f.Position + ".";
        Image.LoadImage(FacebookMethods.GetPictureURL(f.FacebookId));

        Crown.SetActive(f.Position == 1);
        if(f.ReceivedDiploma) {
            Diploma.SetActive(true);
        } else {
            Diploma.SetActive(false);
        }

        // The highlight is updated only when an access token exists; without one it keeps its
        // previous state.
        if(Facebook.Unity.AccessToken.CurrentAccessToken != null) {
            MeBackground.SetActive(f.FacebookId == Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
        }

        if(f.Position <= 4) { 
            originalPosition = transform.localPosition;
            // Shifted 6 units to the right so that animate can bring it back to originalPosition.
            transform.localPosition = new Vector3(transform.localPosition.x + 6, transform.localPosition.y, transform.localPosition.z);
            StartCoroutine(animate(f.Position));
        }
    }

    public void ReloadCachedMovedFriend(JobToplistFriend f, int toplistPosition) {
        Friend = f;
        NameText.text = f.Name;
        TextMeshProAnimator.Init(EarnedText.gameObject, f.Earned, 1.0f);
        PositionText.text = toplistPosition + "";

        if(f.ReceivedDiploma) {
            Diploma.SetActive(true);
        } else {
            Diploma.SetActive(false);
        }

        // A crown that is showing but is no longer first is closed through its animator rather
        // than hidden directly.
        if(Crown.activeInHierarchy && toplistPosition!=1) {
            Crown.GetComponent<Animator>().SetBool("close", true);
        } else { 
            Crown.SetActive(toplistPosition == 1);
        }
    }
}
