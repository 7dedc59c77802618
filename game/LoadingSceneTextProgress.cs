/*
 * Shows one line from a list of loading lines, chosen by progress. It falls back to Loading... for
 * an empty list or an empty line.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using TMPro;

public class LoadingSceneTextProgress : MonoBehaviour
{
  public TextMeshPro Text;
  public IList<string> Texts = new List<string>() { "Loading..." };

  void Awake()
  {
    Text = GetComponent<TextMeshPro>();
  }

  public void SetTexts(IList texts)
  {
    Texts = new List<string>();
    if (texts != null)
    {
      foreach (var row in texts)
      {
        Texts.Add(row + string.Empty);
      }
    }
    if (Texts.Count == 0)
    {
      Texts.Add("Loading...");
    }
  }

  public void SetProgress(float progress)
  {
    float f = Mathf.Lerp(0, Texts.Count - 1, progress);
    
    if (!string.IsNullOrEmpty(Texts[(int)Mathf.Floor(f)]))
    {
      Text.text = Texts[(int)Mathf.Floor(f)];
    }
    else
    {
      Text.text = "Loading...";
    }
  }
}
