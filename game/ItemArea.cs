/*
 * Represents one item slot in a find-the-items game coordinated by the ItemController on the
 * GameHandler object. A slot either keeps its own sprite and registers it as a pick, or receives a
 * random unused item sprite from one of two generators: one fills the controller's itemNames list
 * and the other its itemNamesPick list. Clicks are detected by the slot's own 2D raycast. A click
 * scores as correct when the slot's sprite name appears in itemNames, and the slot then shows a
 * check or cross until Reset.
 */
using UnityEngine;

public class ItemArea : MonoBehaviour
{
    GameObject gameHandler;
    ItemController controller;
    Camera cam;
    public int xCoord;
    public int yCoord;

    /// <summary>
    /// Set true when the slot registers as a pick and false after its first click, so each slot
    /// scores once per Reset.
    /// </summary>
    [HideInInspector]
    public bool isClickable;
    string objectName;

    /// <summary>
    /// When true at Start, the slot keeps its sprite and registers it; GenerateRandomImage clears
    /// it.
    /// </summary>
    public bool isStaying = true;

    public Sprite spriteCheck;
    public Sprite spriteCross;
    void Start()
    {
        cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();  // get the orthographic camera component
        if (isStaying)
        {
            var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            // The sprite's asset name is the key matched against the controller's name lists.
            objectName = spriteRenderer.sprite.name;

            gameHandler = GameObject.Find("GameHandler");
            controller = gameHandler.GetComponent<ItemController>();
            controller.AddItemNamePick(objectName);
            isClickable = true;
        }

        
    }
    public void GenerateRandomImage()
    {
        gameHandler = GameObject.Find("GameHandler");
        controller = gameHandler.GetComponent<ItemController>();
        var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // Loads every sprite in the folder; only names containing item_game_item_ are candidates.
        var list = Resources.LoadAll<Sprite>("GlobalResources/ItemGame/");
        while (true)
        {
            var sprite = list[UnityEngine.Random.Range(0, list.Length)];
            bool found = false;
            bool isInControllerName = false;
            bool contains = sprite.name.Contains("item_game_item_");
            if (!contains)
            {
                continue;
            }
            // A sprite already listed in itemNames is rejected and another one is drawn, so slots
            // filled this way do not share a sprite.
            foreach (string name in controller.itemNames) {
                if (name != null && name.Equals(sprite.name))
                {
                    isInControllerName = true;
                }
            }
            if (!isInControllerName)
            {
                controller.AddItemName(sprite.name);
                found = true;
                spriteRenderer.sprite = sprite;
                objectName = sprite.name;
                isStaying = false;
                break;
            }
            if (found)
            {
                break;
            }

        }

    }
    public void GenerateRandomImagePick()
    {
        gameHandler = GameObject.Find("GameHandler");
        controller = gameHandler.GetComponent<ItemController>();
        var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        var list = Resources.LoadAll<Sprite>("GlobalResources/ItemGame/");
        while (true)
        {
            var sprite = list[UnityEngine.Random.Range(0, list.Length)];
            bool found = false;
            bool isInControllerName = false;
            bool contains = sprite.name.Contains("item_game_item_");
            if (!contains)
            {
                continue;
            }
            // Same draw as GenerateRandomImage but checked against itemNamesPick; the chosen slot
            // is also moved to sorting layer 5 and made clickable.
            foreach (string name in controller.itemNamesPick)
            {
                if (name != null && name.Equals(sprite.name))
                {
                    isInControllerName = true;
                }
            }
            if (!isInControllerName)
            {
                objectName = sprite.name;
                controller.AddItemNamePick(objectName);
                found = true;
                spriteRenderer.sprite = sprite;
                spriteRenderer.sortingLayerID = 5;
                isClickable = true;
                break;
            }
            if (found)
            {
                break;
            }

        }

    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = cam.ScreenPointToRay(Input.mousePosition);
            // The ray is cast through the full depth, and only a hit on this slot's own collider
            // counts, so each slot handles just its own clicks even though every slot polls the
            // mouse.
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
            if (hit.collider != null && hit.collider.transform == transform)
            {
                MouseDown();
            }
        }
    }
    private void MouseDown()
    {
        controller = gameHandler.GetComponent<ItemController>();
        // Ignored while the controller's mayClick is false or after this slot has already been
        // clicked.
        if (isClickable && controller.mayClick)
        {
            bool isInControllerName = false;
            // A click is correct when this slot's sprite name is in itemNames.
            foreach (string name in controller.itemNames)
            {
                if (name != null && name.Equals(objectName))
                {
                    isInControllerName = true;
                }
            }
            var spriteRenderers = gameObject.GetComponents<SpriteRenderer>();
            var firstSprite = spriteRenderers[0];
            // The slot's own sprite is dimmed to half alpha to mark it as used.
            firstSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, (1f), 0.5f);
            var secondList = gameObject.GetComponentsInChildren<SpriteRenderer>();
            // Index 1 takes the first renderer after the slot's own, which shows the check or
            // cross; it is made fully opaque.
            var secondSprite = secondList[1];
            secondSprite.color = new Color(secondSprite.color.r, secondSprite.color.g, secondSprite.color.b, 1);
            if (isInControllerName == true)
            {
                secondSprite.sprite = spriteCheck;
                // A correct click adds cashGainAtCorrect and notifies the controller; a wrong one
                // passes cashLossAtMiss to the same AddCash.
                controller.AddCash(controller.cashGainAtCorrect);
                controller.soundCash.Play();
                controller.ClickedValidItem();
            }
            else
            {
                secondSprite.sprite = spriteCross;
                controller.AddCash(controller.cashLossAtMiss);
                controller.soundError.Play();
            }
            isClickable = false;
        }
        
    }
    /// <summary>
    /// Restores full opacity, makes the slot clickable again and clears the check or cross sprite.
    /// </summary>
    public void Reset()
    {
        var spriteRenderers = gameObject.GetComponents<SpriteRenderer>();
        var firstSprite = spriteRenderers[0];
        firstSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, (1f), 1f);
        isClickable = true;
        var secondList = gameObject.GetComponentsInChildren<SpriteRenderer>();
        var secondSprite = secondList[1];
        secondSprite.sprite = null;
    }

}
