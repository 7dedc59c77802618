/*
 * At Awake, turns on the button's collider and sprite only when the player pref
 * SEEN_SUGGESTED_ITEM is 1; otherwise both stay as they were set in the scene.
 */
using UnityEngine;

public class EnergyPopupButton : MonoBehaviour
{
    public BoxCollider2D BoxCollider;
    public SpriteRenderer Sprite;

    void Awake()
    {
        if (PlayerPrefs.GetInt("SEEN_SUGGESTED_ITEM", 0) == 1)
        {
            if (BoxCollider != null) { BoxCollider.enabled = true; }
            if (Sprite != null) { Sprite.enabled = true; }
        }
    }
}
