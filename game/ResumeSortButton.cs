/*
 * Applies this button's sort order to the resume popup when clicked.
 */
using UnityEngine;

public class ResumeSortButton : MonoBehaviour {
	public ResumePopup Popup;
	public ResumePopupOrder SortOrder = ResumePopupOrder.Name;

	void Clicked() {
		Popup.SetSortOrder (SortOrder);
	}
}
