using System;
using System.Globalization;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host, a phone (Android): points the game at the server (API_URL, else the stand-in started here; REGISTERED=1 makes its player a
// registered one), loads SplashScene and runs the loop. FB_REFUSE=1 makes the Facebook stand-in refuse the sign-in.
string apiUrl = Environment.GetEnvironmentVariable("API_URL");
GameServerStandIn server = null;
if (string.IsNullOrEmpty(apiUrl))
{
	int.TryParse(Environment.GetEnvironmentVariable("SERVER_PORT"), out int port);
	server = new GameServerStandIn(port);
	apiUrl = server.Url;
	if (Environment.GetEnvironmentVariable("REGISTERED") == "1")
		server.Answer("check_registration", "{\"success\":true,\"code\":0,\"registered\":true}");
}
if (!float.TryParse(Environment.GetEnvironmentVariable("GAME_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
	seconds = 20f;

WwwManager.API_URL = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
Console.WriteLine("[start] API_URL " + WwwManager.API_URL + ", running " + seconds + " s of game time");
Application.platform = RuntimePlatform.Android;
Scenes.Register();
SceneManager.LoadScene("SplashScene");
EngineLoop.Run(seconds);
Console.WriteLine("[start] after " + seconds + " s: active scene " + SceneManager.GetActiveScene().name + ", uid " + PlayerPrefs.GetString("uid", "none")
	+ ", registration buttons " + (UnityEngine.Object.FindObjectOfType<RegistrationButtonsController>() != null ? "shown" : "hidden"));
server?.Dispose();
