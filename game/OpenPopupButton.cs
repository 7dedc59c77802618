/*
 * Opens a popup scene on click, either from an asset bundle or as a normal popup, optionally
 * anchored at this button's position; TutorialClicked goes down the same path.
 */
using UnityEngine;

public class OpenPopupButton : MonoBehaviour {

	public bool SetPosition = true;
	public string SceneToOpen;
	public bool FromAssetBundle;
	private string assetBundleName;
	private string assetBundleServer;

	private void Clicked () {
		if(!FromAssetBundle){
			if(SetPosition){
				PopupsManager.Instance.ShowPopup(SceneToOpen, transform.position, true, true);
			}else{
				PopupsManager.Instance.ShowPopup(SceneToOpen, true, true);
			}
        }else{
			PopupsManager.Instance.ShowAssetBundlePopup(SceneToOpen, true, true);
		}
	}
	
	void TutorialClicked(){
		Clicked();
	}
}
