/*
 * Drives one thrown fruit or obstacle. On Start it finds the SliceHandler's SliceController and
 * takes a random launch velocity and spin from that controller's settings. A trigger contact with
 * the slice-tagged collider while the controller reports the mouse held calls slice, which acts
 * once per object and only while the controller allows slicing. An obstacle stays in play, plays
 * its own sound and costs cash. A fruit is replaced by two half objects that the controller sends
 * to the bowl, and is then destroyed.
 */
using UnityEngine;

/// <summary>
/// Script for gameobject instantiated from SliceHandler, thrown upwards.
/// </summary>
public class SliceObject : MonoBehaviour {

    public string typeName = string.Empty;
    private float timePassed;
    public bool isObstacle;
    bool isMouseDownOn;
    bool isSliced = false;

    SliceController controller;
    SliceObject Instance;
    
    void Start()
    {
        Instance = GetComponent<SliceObject>();

        GameObject controllerObject = GameObject.Find("SliceHandler");
        controller = controllerObject.GetComponent<SliceController>();
        
        // Horizontal speed is drawn from -2 to 4, so throws lean to the right.
        GetComponent<Rigidbody2D>().velocity = new Vector2(UnityEngine.Random.Range(-2f, 4f), UnityEngine.Random.Range(controller.Spawn_ySpeedMin, controller.Spawn_ySpeedMax));

        float rotateForce = isObstacle ? UnityEngine.Random.Range(-controller.ObjectRotationFactor * 3, controller.ObjectRotationFactor * 3) : UnityEngine.Random.Range(-controller.ObjectRotationFactor * 4, controller.ObjectRotationFactor * 4);
        GetComponent<Rigidbody2D>().angularVelocity = rotateForce;
    }

    void OnTriggerEnter2D(Collider2D otherObj)
    {
        // Only objects tagged "Objects" can be sliced this way.
        if (otherObj.gameObject.tag == SliceController.SLICE_TAG && gameObject.tag == "Objects" && controller.isMouseDownOn)
        {
            slice();
        }
    }

    void Update()
    {
        timePassed += Time.deltaTime;
    }

    public void slice()
    {
        if (isSliced)
            return;

        if (!controller.maySlice)
        {
            return;
        }

        if (isObstacle)
        {
            // Marking the obstacle as sliced means it punishes only once, even though it stays on
            // screen.
            Instance.isSliced = true;
            GetComponent<AudioSource>().Play();
            controller.removeCashAsPunishmentAndBlink();
            return;
        }


        isSliced = true;
        // The halves are spawned before this object is destroyed because they copy its position.
        makeSlicesAndMoveToScale();
        Destroy(gameObject);
        controller.playSoundSlice();
    }

    void makeSlicesAndMoveToScale()
    {
        var slices = getSliceSprites(Instance);
        controller.addToBowl(setUpSlice(slices[0]), true);
        controller.addToBowl(setUpSlice(slices[1]), false);
    }

    GameObject setUpSlice(GameObject slice)
    {
        Vector3 spawnpointSlice1 = gameObject.transform.position;
        spawnpointSlice1.z = 1;
        GameObject fruitSlice = Instantiate(slice, spawnpointSlice1, Quaternion.identity) as GameObject;
        SliceObject so = fruitSlice.GetComponent<SliceObject>();
        // Halves are marked as sliced so a further contact cannot split them again.
        so.isSliced = true;
        return fruitSlice;
    }

    GameObject[] getSliceSprites(SliceObject so)
    {
        Debug.Log("Sliced for " + so.typeName);
        // Type names match case-insensitively, so "Apple" picks the apple halves.
        switch (so.typeName.ToLower())
        {
            case "banana":
                return new GameObject[] { controller.Banana_Left, controller.Banana_Right };
            case "apple":
                return new GameObject[] { controller.Apple_Left, controller.Apple_Right };
            case "orange":
                return new GameObject[] { controller.Orange_Left, controller.Orange_Right };
            case "pear":
                return new GameObject[] { controller.Pear_Left, controller.Pear_Right };
            default:
                return null;
        }
    }
}
