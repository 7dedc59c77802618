using System;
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
	}

	public void Dispose()
	{
		Server.Dispose();
		EngineLoop.Reset();
	}
}
