/*
 * Holds one question's name, fractional region bounds and created collider object.
 */
using UnityEngine;

public class ImageGameItem
{
    public string Name;
    public float TopLeftX;
    public float TopLeftY;
    public float Width;
    public float Height;
    public GameObject ColliderObject;
}
