/*
 * Tweens the bar's local y between minY and maxY over 0.1s. With the defaults, progress 0.5 gives
 * y 0.
 */
using UnityEngine;

public class LoadingSceneProgressbar : MonoBehaviour
{
  public float minY = -1;
  public float maxY = 1;
  
  public void SetProgress(float progress)
  {
    LeanTween.cancel(gameObject);
    LeanTween.moveLocal(gameObject, new Vector3(gameObject.transform.localPosition.x, Mathf.Lerp(minY, maxY, progress), gameObject.transform.localPosition.z), 0.1f);
  }
}
