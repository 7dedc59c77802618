/*
 * Component with empty start and per-frame hooks; it does nothing.
 */
using UnityEngine;

public class AskForCoinsHomeButton : MonoBehaviour
{
	private void Start()
	{
		
	}

	private void Update()
	{
			
	}
}
