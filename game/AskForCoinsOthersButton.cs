using UnityEngine;

/// <summary>
/// Attached to the others button; holds no behaviour of its own.
/// </summary>
public class AskForCoinsOthersButton : MonoBehaviour
{
	private void Start()
	{
		
	}

	private void Update()
	{
			
	}
}
