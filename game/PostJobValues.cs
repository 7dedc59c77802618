/*
 * Holds four number labels that Awake resets to zero. The caller sets the int fields first, then
 * runs CountUpValues. That coroutine animates salary, wallet salary and total one after another,
 * then writes the percentage text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class PostJobValues : MonoBehaviour {
	public TextMeshPro SalaryValueObject;
	public TextMeshPro SalaryWalletValueObject;
	public TextMeshPro SalaryWalletPercentObject;
	public TextMeshPro TotalValueObject;

	public int SalaryValue = 0;
	public int SalaryWalletValue = 0;
	public int SalaryWalletPercent = 0;
	public int TotalValue = 0;
	
	void Awake () {
		SalaryValueObject.text = "0";
		SalaryWalletValueObject.text = "0";
		SalaryWalletPercentObject.text = "0%";
		TotalValueObject.text = "0";
	}

	public IEnumerator CountUpValues(float totalCountUpTime) {
		// Each label is a dictionary key, so the three label fields must be distinct objects.
		// Adding the same one twice throws.
		IDictionary<TextMeshPro, int> objectsAndValues = new Dictionary<TextMeshPro, int>();
		objectsAndValues.Add(SalaryValueObject, SalaryValue);
		objectsAndValues.Add(SalaryWalletValueObject, SalaryWalletValue);
		objectsAndValues.Add(TotalValueObject, TotalValue);

		// The time is split evenly across the labels. For example, 2s over 3 labels gives about
		// 0.667s each.
		float timePerItem = totalCountUpTime / objectsAndValues.Count;

		foreach (KeyValuePair<TextMeshPro, int> item in objectsAndValues) {
			int endValue = item.Value;

			TextMeshProAnimator.Init(item.Key.gameObject, item.Value, timePerItem, null, true);
			yield return Yielders.Get(timePerItem);
		}

		ShowPercentObjects();
	}

	private void ShowPercentObjects() {
		SalaryWalletPercentObject.text = SalaryWalletPercent.ToString() + "%";
	}

}
