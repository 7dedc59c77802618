/*
 * Scene references for one question display: text and image variants plus an image-loading
 * indicator; no logic.
 */
using UnityEngine;

public class QuestionObjectScript : MonoBehaviour
{
	public bool IsImageQuestion = false;
	public GameObject TextQuestion = null;
	public GameObject ImageQuestion = null;
	public GameObject QuestionText = null;
	public GameObject ImageQuestionText = null;
	public AsyncImageScript QuestionImage = null;
	public GameObject QuestionImageLoading = null;
}
