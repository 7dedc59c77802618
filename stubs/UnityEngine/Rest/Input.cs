// Stand-in for UnityEngine.Input: mouse, touch and key state that a host or test sets for the coming frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Queue<Action> queued = new Queue<Action>();
		static Touch[] touchList = new Touch[0];

		static Input()
		{
			EngineLoop.FrameStart += OnFrameStart;
			EngineLoop.FrameEnd += OnFrameEnd;
			EngineLoop.Resetting += Clear;
		}

		// As on a device, the mouse's z is always 0.
		public static Vector3 mousePosition { get => mouse; private set => mouse = new Vector3(value.x, value.y, 0f); }
		static Vector3 mouse;
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool anyKeyDown => keysDown.Count > 0 || inputString.Length > 0 || down[0] || down[1] || down[2];
		public static string inputString { get; private set; } = "";

		// Host API: the state set here is what the next frame's scripts read.
		// A press can't begin outside the screen: there is no glass there to touch.
		public static void SetMouse(Vector3 screenPos, bool pressed, int button = 0)
		{
			if (pressed && !held[button] && !OnScreen(screenPos))
				return;
			mousePosition = screenPos;
			if (pressed && !held[button])
				down[button] = true;
			if (!pressed && held[button])
				up[button] = true;
			held[button] = pressed;
		}

		public static void MoveMouse(Vector3 screenPos) => mousePosition = screenPos;

		// Press at screenPos in the next frame and release it in the frame after.
		public static void Tap(Vector3 screenPos)
		{
			queued.Enqueue(() => SetMouse(screenPos, true));
			queued.Enqueue(() => SetMouse(screenPos, false));
		}

		// Touches stay until changed: after each frame Began/Moved become Stationary, Ended/Canceled go away.
		public static void SetTouches(params Touch[] list) => touchList = Array.FindAll(list ?? new Touch[0], t => t.phase != TouchPhase.Began || OnScreen(t.position));

		static bool OnScreen(Vector3 p) => p.x >= 0 && p.y >= 0 && p.x < Screen.width && p.y < Screen.height;

		public static void PressKey(KeyCode key) => keysDown.Add(key);

		public static void TypeText(string text) => inputString += text;

		static void OnFrameStart()
		{
			if (queued.Count > 0)
				queued.Dequeue()();
			Physics2D.SendMouseEvents();
		}

		static void OnFrameEnd()
		{
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysDown.Clear();
			inputString = "";
			var next = new List<Touch>();
			foreach (Touch t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				Touch s = t;
				s.phase = TouchPhase.Stationary;
				next.Add(s);
			}
			touchList = next.ToArray();
		}

		static void Clear()
		{
			OnFrameEnd();
			Array.Clear(held, 0, 3);
			queued.Clear();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard()
		{
			EngineLoop.Resetting += () => lastOpened = null;
		}

		static TouchScreenKeyboard lastOpened;

		// Host API: the keyboard most recently opened; a test sets its text and done.
		public static TouchScreenKeyboard LastOpened => lastOpened;

		public string text { get; set; }
		public bool done { get; set; }
		public bool active { get; set; } = true;
		public TouchScreenKeyboardType type { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			lastOpened = new TouchScreenKeyboard { text = text ?? "", type = keyboardType };
			return lastOpened;
		}
	}
}
