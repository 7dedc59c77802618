/*
 * A flying target that destroys itself while alive once it drifts more than three quarters of a
 * camera width to either side of the camera centre. Die marks it dead, gives it an upward speed of
 * 3, a random spin and gravity, and shows its particles. A dead target is destroyed once it falls
 * below y = -6.
 */
using UnityEngine;

public class HunterAnimal : MonoBehaviour
{

	public GameObject Particles;
	public bool Dead;
    private float cameraPositionX;
    private float cameraPositionY;
    private float cameraWidth;
    private float cameraHeight;

    public float HitFactor = 1;
	
	void Start ()
    {
        Camera cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        cameraHeight = 2f * cam.orthographicSize;
        cameraWidth = cameraHeight * cam.aspect;
        cameraPositionX = cam.transform.position.x;
    }

    void Update ()
	{
		if (!Dead && (transform.position.x < cameraPositionX - cameraWidth * 0.75f || transform.position.x > cameraPositionX + cameraWidth * 0.75f))
		{
			Destroy(this.gameObject);
		}
		
		if (Dead && transform.position.y < -6)
		{
			Destroy(this.gameObject);
		}
	}
	
	public void Die()
	{
		Dead = true;
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		rb.velocity = new Vector2(rb.velocity.x, 3.0f);
		rb.angularVelocity = Random.Range(100, 500);
		rb.gravityScale = 1;
		Particles.SetActive(true);
	}
}
