using System;
using System.Globalization;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host: points the game at the server (API_URL, else the stand-in started here), loads SplashScene and runs the loop.
string apiUrl = Environment.GetEnvironmentVariable("API_URL");
GameServerStandIn server = null;
if (string.IsNullOrEmpty(apiUrl))
{
	int.TryParse(Environment.GetEnvironmentVariable("SERVER_PORT"), out int port);
	server = new GameServerStandIn(port);
	apiUrl = server.Url;
}
if (!float.TryParse(Environment.GetEnvironmentVariable("GAME_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
	seconds = 20f;

WwwManager.API_URL = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
Console.WriteLine("[start] API_URL " + WwwManager.API_URL + ", running " + seconds + " s of game time");
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name + " loaded (" + mode + ") at " + Time.time.ToString("0.00") + " s");
Scenes.Register();
SceneManager.LoadScene("SplashScene");
EngineLoop.Run(seconds);
Console.WriteLine("[start] active scene after " + seconds + " s: " + SceneManager.GetActiveScene().name);
server?.Dispose();
