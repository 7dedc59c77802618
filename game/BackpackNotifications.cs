/*
 * Shows an exclamation mark once the backpack fill rate reaches 1 or more. It polls every 60
 * frames and toggles the mark only when the rate has changed.
 */
using UnityEngine;

public class BackpackNotifications : MonoBehaviour
{
	public GameObject ExclamationMark;
	
	private float lastCount;
	
	// Use this for initialization
	void Start ()
	{
		ExclamationMark.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.frameCount % 60 == 0)
		{
			float count = CurrencyManager.BackpackFillRate;
			if (lastCount != count)
			{
				if (count >= 1)
				{
					ExclamationMark.SetActive(true);	
				}
				else
				{
					ExclamationMark.SetActive(false);
				}
				lastCount = count;
			}
		}		
	}
}
