/*
 * Scales a particle system's start size and lifetime in proportion to the object's world scale,
 * relative to the scale captured in Awake. Example: if the lossyScale magnitude grows from 1.73 to
 * 3.46, both values double.
 */
using UnityEngine;

public class KeepParticleSystemScale : MonoBehaviour {
	
	private ParticleSystem ps;
	private float defaultLifetime;
	private float defaultStartSize;
	private float defaultScale;
		
	void Awake()
	{
		ps = GetComponent<ParticleSystem>();
		defaultLifetime = ps.startLifetime;
		defaultStartSize = ps.startSize;
		defaultScale = transform.lossyScale.magnitude;
	}
		
	void Update ()
	{
		//used as editor mode doesnt copy particlesystem with the following code:
		if(ps == null){
			ps = GetComponent<ParticleSystem>();
			defaultLifetime = ps.startLifetime;
			defaultScale = transform.lossyScale.magnitude;
		}
		ps.startSize = defaultStartSize * (transform.lossyScale.magnitude/defaultScale);
        ps.startLifetime = defaultLifetime * (transform.lossyScale.magnitude/defaultScale);
	}
}
