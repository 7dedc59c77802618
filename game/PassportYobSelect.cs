using UnityEngine;

// Year-of-birth picker of the passport profile; opens the shared select popup with the years list.
public class PassportYobSelect : MonoBehaviour
{
	public PassportMyProfilePage ProfilePage;

	// The chosen year; 0 while none is chosen
	public int SelectedId;
	public PassportSelectPopup SelectPopup;
	public TMPro.TextMeshPro Text;
	// The year the list opens at when none is chosen yet
	public int DefaultYear = 1990;
	private bool clicked = false;

	// A different year picked through this control's popup marks the profile as changed
	public void SetItem(long id, string text)
	{
		if (clicked && id != SelectedId)
		{
			ProfilePage.Changed = true;
		}

		clicked = false;
		SelectedId = (int)id;
		Text.text = text;
	}

	void Clicked()
	{
		// No second popup until a choice comes back
		if (!clicked)
		{
			clicked = true;
			SelectPopup.ShowYearSelect(SetItem, SelectedId > 0 ? SelectedId : DefaultYear);
		}
	}
}
