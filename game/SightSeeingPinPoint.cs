/*
 * Marks a pinpoint as a sight and stores its locked, unlocked or completed status.
 */
using UnityEngine;

public class SightSeeingPinPoint : MonoBehaviour
{
	public SightPinPointStatus Status;
}
