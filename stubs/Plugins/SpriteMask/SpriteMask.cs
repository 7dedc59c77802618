// Stand-in for the SpriteMask plug-in: masking is not drawn, so update() has nothing to refresh.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
	public void update()
	{
	}
}
