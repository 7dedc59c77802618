/*
 * Fills the recycle game intro. It takes the first collector not named "trash" and the first item
 * with a matching collectName and fits their sprites into the demo animation. It then lays out
 * icons of every item in two rows: items that are not "bomb" go to collect and bombs go to avoid.
 * Close plays the hide animation, and Hidden starts the game and removes the intro.
 */
using UnityEngine;
using System.Linq;
using TMPro;

public class RecycleIntroContainer : MonoBehaviour
{

    public RecycleController Controller;
    public TextMeshPro IntroTitle;

    public GameObject AnimationCollectContainer;
    public GameObject AnimationCollectItem;

    public GameObject AvoidObjectsContainer;
    public GameObject CollectObjectsContainer;

    public SpriteRenderer AvoidMeasureItem;
    public SpriteRenderer CollectMeasureItem;

    public RecycleStartButton StartButton;
    public TextMeshPro IntroText;
    
    public void SetIntroContainer(RecycleController controller)
    {
        this.Controller = controller;
        // The item lookup below expects a RecycleItems entry that has the same collectName as this
        // collector.
        RecycleCollector collectItem = controller.collectors.Where(x => x.collectName != "trash").FirstOrDefault();

        SpriteRenderer containerSprite = collectItem.GetComponent<SpriteRenderer>();
        SpriteRenderer itemSprite = controller.RecycleItems.Where(x => x.collectName == collectItem.collectName).FirstOrDefault().GetComponent<SpriteRenderer>();


        IntroTitle.text = controller.JobName;
        IntroText.text = controller.JobDescription;

        setCollectContainerSprite(containerSprite);
        setCollectItemSprite(itemSprite);
        setCollectItems(controller.RecycleItems);


        this.gameObject.SetActive(true);
    }

    void setCollectContainerSprite(SpriteRenderer containerSprite)
    {
    
        // The size is measured before fitImage replaces the sprite, so the new sprite is fitted to
        // the old sprite's bounds.
        Vector3 targetSize = AnimationCollectContainer.GetComponent<SpriteRenderer>().bounds.size;

        this.fitImage(this.AnimationCollectContainer, targetSize, containerSprite.GetComponent<SpriteRenderer>().sprite);
        
    }

    void setCollectItemSprite(SpriteRenderer itemSprite)
    {
        Vector3 targetSize = AnimationCollectItem.GetComponent<SpriteRenderer>().bounds.size;

        this.fitImage(this.AnimationCollectItem, targetSize, itemSprite.GetComponent<SpriteRenderer>().sprite);

    }

    public void setCollectItems(RecycleTrash[] collectItems)
    {
        var collectCount = 0;
        var avoidCount = 0;

        int addCount = 0;

        foreach (RecycleTrash collectItem in collectItems)
        {
            GameObject containerToUse;
            SpriteRenderer measureItemSpriteRenderer;

            if (collectItem.collectName != "bomb"){
                containerToUse = this.CollectObjectsContainer;
                measureItemSpriteRenderer = this.CollectMeasureItem;
                addCount = collectCount;

                // The collect row holds at most five icons, while the avoid row has no limit.
                if (collectCount >= 5) {
                    continue;
                }
            } else {
                containerToUse = this.AvoidObjectsContainer;
                measureItemSpriteRenderer = this.AvoidMeasureItem;
                addCount = avoidCount;
            }


            GameObject newObject = new GameObject(collectItem.name);
            SpriteRenderer itemSprite = collectItem.GetComponent<SpriteRenderer>();

            newObject.transform.parent = containerToUse.transform;
            newObject.name = collectItem.name;

            newObject.layer = LayerMask.NameToLayer("TopLayer");

            // Each icon sits one measure width further right and is nudged 0.01 plus 0.1 per index
            // toward the camera, so later icons draw in front.
            newObject.transform.position = new Vector3(
                measureItemSpriteRenderer.transform.position.x + (addCount * measureItemSpriteRenderer.bounds.size.x),
                measureItemSpriteRenderer.transform.position.y,
                measureItemSpriteRenderer.transform.position.z - 0.01f - (addCount * 0.1f)
            );

            this.fitImage(newObject, measureItemSpriteRenderer.bounds.size, itemSprite.sprite);

            if (collectItem.collectName != "bomb"){
                collectCount += 1;
            } else {
                avoidCount += 1;
            }
        }
    }

    /// <summary>
    /// The scale is reset to 1 so the bounds reflect the raw sprite. The longer side is then
    /// fitted: a 2 by 4 unit sprite fitted to a 1 by 1 measure is scaled by 0.25.
    /// </summary>
    void fitImage(GameObject imageObject, Vector3 measureObject, Sprite sprite)
    {
        var objSprite = imageObject.GetComponent<SpriteRenderer>();

        if (objSprite == null)
        {
            objSprite = imageObject.AddComponent<SpriteRenderer>();
        }

        objSprite.sprite = sprite;

        imageObject.transform.localScale = new Vector3(1f, 1f, 1f);

        if (objSprite.bounds.size.x < objSprite.bounds.size.y) {
            imageObject.transform.localScale = new Vector3(measureObject.y / objSprite.bounds.size.y, measureObject.y / objSprite.bounds.size.y, 1f);
        } else {
            imageObject.transform.localScale = new Vector3(measureObject.x / objSprite.bounds.size.x, measureObject.x / objSprite.bounds.size.x, 1f);
        }
    }

    /*
     * 
     *  Animation handlers
     * 
     */

    public void Close()
    {
        this.GetComponent<Animator>().SetBool("Hide", true);
    }

    /// <summary>
    /// Starts the game and then removes the intro object.
    /// </summary>
    public void Hidden()
    {
        Controller.StartGame();
        Destroy(gameObject);
    }
    
}
