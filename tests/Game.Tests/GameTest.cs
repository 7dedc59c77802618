using System;
using System.Linq;
using GameServer;
using UnityEngine;

// Each test starts from a fresh engine and its own game-server stand-in on a free loopback port.
public abstract class GameTest : IDisposable
{
	protected readonly GameServerStandIn Server;

	protected GameTest()
	{
		EngineLoop.Reset();
		Server = new GameServerStandIn();
		WwwManager.API_URL = Server.Url;
		WwwManager.UID = null;
		MoveCityFirstTime.IsMoving = false;
		Player.setLanguage("en");
		Player.Name = null;
		FacebookMethods.ReadSessionOpen = FacebookMethods.PublishSessionOpen = false;
		ParameterPassing.ClearResults();
	}

	public void Dispose()
	{
		Server.Dispose();
		EngineLoop.Reset();
	}

	// How many times the game has asked the server stand-in for an endpoint.
	protected int asked(string endpoint)
	{
		return Server.Requests.Count(r => r.Endpoint == endpoint);
	}

	// A world position on screen, through the orthographic camera of the scene's "Cameras" rig.
	protected static Vector3 screenPoint(Vector3 world)
	{
		return GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>().WorldToScreenPoint(world);
	}

	// A tap at a world position, or at an object's, then a tenth of a second.
	protected static void tap(Vector3 world)
	{
		Input.Tap(screenPoint(world));
		EngineLoop.Run(0.1f);
	}

	protected static void tap(GameObject target)
	{
		tap(target.transform.position);
	}
}
