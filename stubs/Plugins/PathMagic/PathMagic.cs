// Stand-in for PathMagic: a camera-path component that holds its targets; Play and Stop do not move anything.
using UnityEngine;

namespace Jacovone
{
	public class PathMagic : MonoBehaviour
	{
		public Transform Target { get; set; }

		public Transform GlobalLookAt { get; set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
