/*
 * Attaches an empty Start and adds no behavior.
 */
using UnityEngine;

public class SortAnswer : MonoBehaviour
{
    void Start()
    {
    }
}
