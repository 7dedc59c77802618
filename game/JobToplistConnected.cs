/*
 * Builds and animates the Facebook friends toplist for one job. When enabled, it waits for the
 * controller to allow loading. It then either renders the static cached list, or connects to
 * Facebook, fetches friend ids, posts them with the job id and renders the returned scores. render
 * clones FriendTemplate into one row per friend, records each rank's row position, sets the scroll
 * range and scrolls to the player's row. For souvenir jobs the player first appears with the
 * previous earnings, and UpdateMyScore then re-sorts the cache and moves every row to its new
 * rank.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class JobToplistConnected : MonoBehaviour {
    public JobToplistController Controller;

    public GameObject FriendTemplate;
    public GameObject FriendsContainer;
    public GameObject LoadingTimeglass;
    public SpriteRenderer HeightObject;
    public ListScrollScript ListScroll;

    private string[] friends;
    private IList<JobToplistFriend> toplistFriends;
    //CACHE
    public static IList<JobToplistFriend> ToplistFriendsCached;

    /// <summary>
    /// Maps a 0-based rank to the local row position laid out by render, so that UpdateMyScore can
    /// move a row into the slot of its new rank.
    /// </summary>
    private Dictionary<int, Vector3> toplistPositions = new Dictionary<int, Vector3>();
    private int currentEarnings;
    /// <summary>
    /// Set by render to the negated world y of the player's row; render animates the scroll to it
    /// only when it is non-zero.
    /// </summary>
    public float scrollToY; //Scroll To Me

    public Sprite[] JobDiplomas;
    public void SetJobLevel(int level) {
        // Levels are 1-based, so level 1 uses JobDiplomas[0]. Setting the sprite on the template
        // gives every row cloned afterwards that diploma.
        FriendTemplate.GetComponent<JobToplistFriendItem>().Diploma.GetComponent<SpriteRenderer>().sprite = JobDiplomas[level - 1];
    }

    void OnEnable() {
        if(!gameObject.activeInHierarchy) {
            return;
        }
        StartCoroutine(waitForAllow());
    }

    IEnumerator waitForAllow() {
        // Polls every 0.1 seconds until the controller sets AllowLoad.
        while(!Controller.AllowLoad) {
            yield return Yielders.Get(0.1f);
        }

        if(Controller.LoadFromCache && ToplistFriendsCached != null) {

            StartCoroutine(render(ToplistFriendsCached));

        } else {

            // A fresh load drops the cache so that it is rebuilt from the server result.
            ToplistFriendsCached = null;

            //Clearing faulty clones in case of FBbutton latency
            for(var i = 0; i < FriendsContainer.transform.childCount; i++) {
                var go = FriendsContainer.transform.GetChild(i).gameObject;
                if(!go.Equals(FriendTemplate)) {
                    Destroy(go);
                }
            }

            // Facebook must be initialised before connecting, so when needed getFriends starts
            // from the init callback.
            if(FB.IsInitialized == false) {
                FB.Init(() => {
                    StartCoroutine(getFriends());
                });
            } else {
                StartCoroutine(getFriends());
            }
        }
    }

    /// <summary>
    /// Looks up the logged-in user's entry in the same list waitForAllow rendered from. It returns
    /// null when there is no access token or no match, and SingleOrDefault throws if more than one
    /// entry matches.
    /// </summary>
    public JobToplistFriend Myself {
        get {
            if(Controller.LoadFromCache && ToplistFriendsCached != null) {
                if(AccessToken.CurrentAccessToken != null) {
                    return ToplistFriendsCached.SingleOrDefault(x => x.FacebookId == AccessToken.CurrentAccessToken.UserId);
                }
                return null;
            } else {
                if(AccessToken.CurrentAccessToken != null) {
                    return toplistFriends.SingleOrDefault(x => x.FacebookId == AccessToken.CurrentAccessToken.UserId);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Works only on the cached list and expects the player to be in it. The list is re-sorted by
    /// earnings, highest first, and each row slides to the stored position for its friend's new
    /// 0-based index. Its labels are refreshed with the 1-based rank.
    /// </summary>
    public void UpdateMyScore(int myscore, bool receivedDiploma, float animateDuration) {
        var me = ToplistFriendsCached.SingleOrDefault(x => x.FacebookId == AccessToken.CurrentAccessToken.UserId);
        me.Earned = myscore;
        me.ReceivedDiploma = receivedDiploma;
        var oldtoplist = me.Position; //Niet te verwarren mett oude positie != oud toplist position

        // OrderByDescending is stable, so friends with equal earnings keep their previous relative
        // order.
        ToplistFriendsCached = ToplistFriendsCached.OrderByDescending(x => x.Earned).ToList();

        for(var i = 0; i < FriendsContainer.transform.childCount; i++) {
            var go = FriendsContainer.transform.GetChild(i).gameObject;
            if(!go.Equals(FriendTemplate)) {
                JobToplistFriendItem toplistFriend = go.GetComponent<JobToplistFriendItem>();
                var newFriendScore = ToplistFriendsCached.SingleOrDefault(x => x.FacebookId == toplistFriend.Friend.FacebookId);
                var newToplistPosition = ToplistFriendsCached.IndexOf(newFriendScore);
                var targetPosition = toplistPositions[newToplistPosition];
                // The player's row is pulled forward in z so it passes over the others. It also
                // pulses in size, and the list scrolls to follow it.
                if(toplistFriend.MeBackground.activeInHierarchy) { //Player movement...
                    targetPosition.z = targetPosition.z - 0.4f;
                    toplistFriend.transform.position = new Vector3(toplistFriend.transform.position.x, toplistFriend.transform.position.y, toplistFriend.transform.position.z - 0.5f);
                    StartCoroutine(scaleUpAndDown(go, animateDuration));
                    ListScroll.AnimateTo(targetPosition.y * -1 * toplistFriend.transform.lossyScale.y, animateDuration);
                }

                // Position is the old 1-based rank, while the index is 0-based. Going from rank 5
                // to index 2 (rank 3) gives 5 > 3, so the sound plays only when the player climbs.
                if(newFriendScore == me && oldtoplist > newToplistPosition + 1) {
                    AudioHandler.Instance.PlayToplistSound();
                }
                toplistFriend.ReloadCachedMovedFriend(newFriendScore, newToplistPosition + 1);
                StartCoroutine(animateObject(go, targetPosition, animateDuration));
            }
        }
    }

    /// <summary>
    /// Linear move over animateDuration driven by Time.time, then snapped to the exact target
    /// because the last frame can stop short.
    /// </summary>
    IEnumerator animateObject(GameObject go, Vector3 newPosition, float animateDuration) {
        Vector3 start = go.transform.localPosition;
        Vector3 end = newPosition;
        float time = animateDuration;
        float animationStartTime = Time.time;
        while(Time.time < animationStartTime + time) {
            go.transform.localPosition = Vector3.Lerp(start, end, (Time.time - animationStartTime) / time);
            yield return null;
        }
        go.transform.localPosition = end;
        yield return null;
    }

    /// <summary>
    /// Scales toward 1.2 in x and y for half the duration, then back toward the starting scale for
    /// the other half.
    /// </summary>
    IEnumerator scaleUpAndDown(GameObject go, float animateDuration) {
        Vector3 start = go.transform.localScale;
        Vector3 end = new Vector3(1.2f, 1.2f, 1);
        float time = animateDuration / 2;
        float animationStartTime = Time.time;
        //To
        while(Time.time < animationStartTime + time) {
            go.transform.localScale = Vector3.Lerp(start, end, (Time.time - animationStartTime) / time);
            yield return null;
        }

        //Back
        animationStartTime = Time.time;
        while(Time.time < animationStartTime + time) {
            go.transform.localScale = Vector3.Lerp(end, start, (Time.time - animationStartTime) / time);
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// The callback chain outlives this coroutine. Friends are loaded only if the connect reports
    /// success and a non-null id list arrives while this component still exists.
    /// </summary>
    IEnumerator getFriends() {
        LoadingTimeglass.SetActive(true);
        LoadingTimeglass.GetComponent<Animator>().SetBool("close", false);

        //Connect to Facebook. Risky business FB login aint completed right away!! success means opened app not login!
        Backpacker.ConnectToFacebook(delegate(bool success) {
            if(success) {
                Backpacker.GetFacebookFriends(delegate(string[] friends) {
                    if(this != null && friends != null) {
                        this.friends = friends;
                        StartCoroutine(loadFriends());
                    }
                });
            }
        });

        yield return null;
    }

    public IEnumerator loadFriends() {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("f", string.Join(",", friends));
        dict.Add("j", Controller.JobId + "");
        toplistFriends = new List<JobToplistFriend>();

        // Souvenir jobs read scores from a separate endpoint; both requests send the same f and j
        // fields.
        var phpFile = Controller.souvenirJob ? "get_souvenir_facebook_friends.php" : "get_job_facebook_friends.php";
        WwwManager.DoPost(WwwManager.API_URL + phpFile, dict, delegate(string results) {
            if(results == null) {
                if(this != null) {
                    Destroy(gameObject);
                }
                return;
            }

            if(this != null) {
                IDictionary resultsDict = (IDictionary)MiniJSON.Json.Deserialize(results);
                IList dataList = (IList)resultsDict["data"];
                for(int i = 0; i < dataList.Count; i++) {
                    IDictionary scoreData = (IDictionary)dataList[i];
                    JobToplistFriend friend = new JobToplistFriend();
                    friend.FacebookId = scoreData["facebook_id"] + "";
                    friend.Name = scoreData["name"] + "";
                    int.TryParse(scoreData["earned"] + "", out friend.Earned);
                    friend.ReceivedDiploma = int.Parse(scoreData["has_received_diploma"] + "") == 1;
                    toplistFriends.Add(friend);
                    // Points the cache at the list being filled, so by the time render runs it
                    // holds every parsed friend.
                    if(!Controller.LoadFromCache) {
                        ToplistFriendsCached = toplistFriends; //Anders wordt not loaded gezet onnodig....
                    }
                }

                StartCoroutine(render(toplistFriends));
            }
        }, false);
        yield return null;
    }

    IEnumerator render(IList<JobToplistFriend> friendsList) {

        // In a souvenir job the player is first ranked with PreviousEarnings. The real value is
        // kept in currentEarnings and applied at the end of render.
        if(Controller.souvenirJob) {
            var me = friendsList.SingleOrDefault(x => x.FacebookId == AccessToken.CurrentAccessToken.UserId);
            currentEarnings = me.Earned;
            me.Earned = Controller.PreviousEarnings;
            friendsList = friendsList.OrderByDescending(x => x.Earned).ToList();
            ToplistFriendsCached = friendsList;
        }

        LoadingTimeglass.GetComponent<Animator>().SetBool("close", true);

        //Clearing before rendering
        for(var i = 0; i < FriendsContainer.transform.childCount; i++) {
            // Destroy takes effect later in the frame, so childCount does not shrink during this
            // loop.
            var go = FriendsContainer.transform.GetChild(i).gameObject;
            if(!go.Equals(FriendTemplate)) {
                Destroy(go);
            }
        }

        int i1 = 0;
        GameObject friendItem = null;

        foreach(JobToplistFriend friend in friendsList) {
            friendItem = (GameObject)Instantiate(FriendTemplate);
            // Ranks are 1-based and follow the list order, so the list must arrive already sorted.
            friend.Position = i1 + 1;
            friendItem.transform.parent = FriendsContainer.transform;
            friendItem.transform.localScale = FriendTemplate.transform.localScale;
            // Rows sit 1.3 units apart below the template, so the third friend (i1 = 2) ends up
            // 2.6 below it.
            friendItem.transform.localPosition = new Vector3(FriendTemplate.transform.localPosition.x, FriendTemplate.transform.localPosition.y - i1 * 1.3f, -0.1f);
            friendItem.SetActive(true);
            friendItem.GetComponent<JobToplistFriendItem>().SetFriend(friend);
            friendItem.name = "Friend (" + friend.FacebookId + ")";

            toplistPositions[i1] = new Vector3(0, friendItem.transform.localPosition.y, friendItem.transform.localPosition.z);

            i1++;
            // Provisional range from the template to the last row; it is recomputed from
            // HeightObject's bounds when there are more than three rows.
            ListScroll.MaxScroll = FriendTemplate.transform.position.y - friendItem.transform.position.y;

            if(AccessToken.CurrentAccessToken != null && friend.FacebookId == AccessToken.CurrentAccessToken.UserId) {
                scrollToY = -friendItem.transform.position.y;
            }
        }

        // With three rows or fewer, scrolling stays off. Otherwise scrolling is enabled after 0.8
        // seconds, and the list moves to the player's row 0.2 seconds later.
        if(i1 > 3) {
            yield return Yielders.Get(0.8f);
            ListScroll.enabled = true;
            ListScroll.MaxScroll = HeightObject.transform.position.y - HeightObject.bounds.extents.y - friendItem.transform.position.y + gameObject.transform.position.y + 0.4f;

            if(scrollToY != 0) {
                yield return Yielders.Get(0.2f);
                ListScroll.AnimateTo(scrollToY, 0.4f);
            }
        } else {
            ListScroll.enabled = false;
        }

        if(Controller.souvenirJob) {
            // Only a higher score triggers the animated climb, after 1.5 seconds. UpdateMyScore
            // works on ToplistFriendsCached, which the souvenir branch above set to this list.
            if(currentEarnings > Controller.PreviousEarnings) {
                yield return Yielders.Get(1.5f);
                var myself = friendsList.SingleOrDefault(x => x.FacebookId == AccessToken.CurrentAccessToken.UserId);
                UpdateMyScore(currentEarnings, myself.ReceivedDiploma, 0.4f);
            }
            friendsList = friendsList.OrderByDescending(x => x.Earned).ToList();
        }

        yield return null;
    }
}

/// <summary>
/// Data for one toplist row; Position is the 1-based rank assigned in render.
/// </summary>
public class JobToplistFriend {
    public int Position;
    public string FacebookId;
    public string Name;
    public int Earned;
    public bool ReceivedDiploma;
}
