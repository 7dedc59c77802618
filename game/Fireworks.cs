/*
 * Flies a rocket along a parabolic arc each frame, turning it to face its motion, then, once the
 * elapsed time passes duration_to_explosion, stops the rocket effects, plays a burst where the
 * rocket emitter is, and dims the light until the burst finishes.
 */
using UnityEngine;

[System.Serializable]
public partial class Fireworks : MonoBehaviour
{
	public Fireworks()
	{
		oldPosition = Vector3.zero;
		newPosition = Vector3.zero;
		a = -10f;
		b = 35.0f;
		XZ_multiplier = 3.0f;
		add_value = 0.05f;
		duration_to_explosion = 1.5f;
		enabled_light = true;
	}

	public virtual void Start()
	{
		EnableRocket();
	}

	public virtual void Update()
	{
		bool state2 = true;
		if (state == state2)
		{
			TIME += Time.fixedDeltaTime;
			radius = radius + add_value;

			// The constant is pi/180, turning angle from degrees into radians.
			x = radius * Mathf.Cos(0.017453292f * angle);
			// Height is a downward parabola in radius; with a = -10 and b = 35 it peaks at radius
			// 1.75.
			y = a * radius * radius + b * radius + c;
			z = radius * Mathf.Sin(0.017453292f * angle);
			transform.localPosition = new Vector3(x * XZ_multiplier, y, z * XZ_multiplier);

			oldPosition = newPosition;
			newPosition = transform.localPosition;

			var heading = newPosition - oldPosition;
			transform.localRotation = Quaternion.LookRotation(heading);

			if (TIME > duration_to_explosion)
			{
				particleArray[1].transform.localPosition = particleArray[0].transform.localPosition;
				DisableRocket();
				particleArray[1].Play();

				point_light.enabled = enabled_light;
			}
		}
		else
		{
			if (enabled_light == true)
				point_light.intensity = point_light.intensity - 0.5f;

			// Once the burst particles finish, the whole parent object is removed.
			if (!particleArray[1].IsAlive())
				Destroy(transform.parent.gameObject);
		}
	}

	public virtual void EnableRocket()
	{
		state = true;
		particleArray[0].Play(false);
		trail_renderer.time = 0.2f;
	}

	public virtual void DisableRocket()
	{
		state = false;
		particleArray[0].enableEmission = false;
		trail_renderer.time = 0;
	}
}
