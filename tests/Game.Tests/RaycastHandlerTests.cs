using UnityEngine;
using Xunit;

public class RaycastHandlerTests : GameTest
{
	Camera camera;
	GameObject button;
	GameObject panel;

	public RaycastHandlerTests()
	{
		// The camera rig as a city scene holds it, and a button that opens a panel.
		var rig = new GameObject("Cameras");
		var cameraObject = new GameObject("OrthographicCamera");
		cameraObject.transform.SetParent(rig.transform, false);
		cameraObject.transform.position = new Vector3(0, 0, -10);
		camera = cameraObject.AddComponent<Camera>();
		rig.AddComponent<CameraHandler>().OrthographicCamera = cameraObject;
		rig.AddComponent<RaycastHandler>();

		panel = new GameObject("Panel");
		panel.SetActive(false);
		button = new GameObject("Button");
		button.transform.position = new Vector3(2, 3, 0);
		button.AddComponent<BoxCollider2D>();
		button.AddComponent<SetActiveOnClick>().ObjectToSetActive = panel;
		EngineLoop.Step();
	}

	[Fact]
	public void TapOnAButtonClicksIt()
	{
		Input.Tap(camera.WorldToScreenPoint(button.transform.position));
		EngineLoop.Run(0.1f);
		Assert.True(panel.activeSelf);
	}

	[Fact]
	public void DragOverAButtonIsNoClick()
	{
		Input.SetMouse(camera.WorldToScreenPoint(new Vector3(1, 3, 0)), true);
		EngineLoop.Step();
		Input.SetMouse(camera.WorldToScreenPoint(button.transform.position), false);
		EngineLoop.Run(0.1f);
		Assert.False(panel.activeSelf);
	}
}
