using UnityEngine;

// The host's part of a button the editor wired to a public method: once tapped (Clicked), sends Method to Target.
public class MethodButton : MonoBehaviour
{
	public GameObject Target;
	public string Method;

	public static MethodButton Add(GameObject go, GameObject target, string method)
	{
		var button = go.AddComponent<MethodButton>();
		button.Target = target;
		button.Method = method;
		return button;
	}

	void Clicked()
	{
		Target.SendMessage(Method);
	}
}
