/*
 * Declares only data for the partial Fireworks class: two positions, timing and size values, two
 * flags, and references to its particle systems, point light and trail renderer.
 */
using UnityEngine;

// The fields of the rocket, set in the prefab.
public partial class Fireworks
{
	public Vector3 oldPosition;
	public Vector3 newPosition;
	public float a;
	public float b;
	public float c;
	public float XZ_multiplier;
	public float add_value;
	public float duration_to_explosion;
	public float radius;
	public float angle;
	public float x;
	public float y;
	public float z;
	public float TIME;
	public bool enabled_light;
	public bool state;
	public ParticleSystem[] particleArray;
	public Light point_light;
	public TrailRenderer trail_renderer;
}
