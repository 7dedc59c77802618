/*
 * Shows and toggles the profile gender. The setter updates the profile image and a localized label
 * keyed by the enum's integer. Each click marks the profile changed and alternates between MALE
 * and FEMALE, with UNKNOWN going to MALE.
 */
using UnityEngine;
using I2.Loc;
using TMPro;

public class PassportGenderSelect : MonoBehaviour {
  public PassportMyProfilePage ProfilePage;
  public PassportProfileImage ProfileImage;

  private Gender currentGender;
  public Gender CurrentGender {
    get { return currentGender; }
    set { 
      currentGender = value;
      ProfileImage.SetGender (currentGender);
      Text.text = ScriptLocalization.Get ("Common texts/COMMON_GENDER_"+((int)currentGender));
    }
  }
  
  public TextMeshPro Text;
  
  void Awake() {
    // Self-assignment runs the setter so the image and label match the starting value.
    CurrentGender = CurrentGender;
  }
  
  void Clicked() {
    ProfilePage.Changed = true;
    if (CurrentGender == Gender.UNKNOWN || CurrentGender == Gender.FEMALE) {
      CurrentGender = Gender.MALE;
    } else {
      CurrentGender = Gender.FEMALE;
    }
  }

}
