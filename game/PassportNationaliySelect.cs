/*
 * Opens the nationality popup on click and shows the chosen name. The clicked flag blocks a second
 * open until SetItem returns a choice, and only a returned id that differs from the current one
 * marks the profile page as changed.
 */
using UnityEngine;

public class PassportNationaliySelect : MonoBehaviour {
    public PassportMyProfilePage ProfilePage;

    public long SelectedId;
    public PassportSelectPopup SelectPopup;
    public TMPro.TextMeshPro Text;
    private bool clicked = false;

    public void SetItem(long id, string name)
    {
        if(clicked && id != SelectedId)
        {
            ProfilePage.Changed = true;
        }
            
        clicked = false;
        SelectedId = id;
        Text.text = name;
    }

    void Clicked()
    {
        if(!clicked)
        {
            clicked = true;

            // Preselects id 52 while no nationality is set, that is while SelectedId is 0 or less.
            SelectPopup.ShowNationalitiesSelect(
                SetItem,
                SelectedId > 0 ? SelectedId : 52);
        }
    }
}
