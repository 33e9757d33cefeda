/*
 * One fragment of a sprite explosion. Init records its rest pose and caches the components the
 * other methods use, so it must run first. Detonate pushes the rigidbody away from a point and
 * arms a fade, which Update runs after a short delay. Reset restores the pose and opaque white for
 * reuse.
 */
using UnityEngine;

public class ExplosionPiece : MonoBehaviour
{

	private const float FADE_TIME = 0.2f;
	private const float DELAY = 0.2f;

	private Transform transformRef;
	private Rigidbody rigidbodyRef;
	private SpriteRenderer spriteRef;

	private Vector3 localPos;
	private Vector3 localEuler;
	private float fadeTime;
	private bool detonated;
	private float t;
	private float rate;
	private float delayTimer;

	public void Init(int sortingOrder)
	{
		spriteRef = GetComponent<SpriteRenderer>();
		localPos = transform.localPosition;
		localEuler = transform.localEulerAngles;
		rigidbodyRef = rigidbody;
		transformRef = transform;
		spriteRef.sortingOrder = sortingOrder;
	}

	public void Reset()
	{
		rigidbodyRef.velocity = Vector3.zero;
		transformRef.localPosition = localPos;
		transformRef.localEulerAngles = localEuler;
		spriteRef.color = Color.white;
	}
	
	public void Detonate(Vector3 position)
	{
		// The integer overload gives a force from 1800 to 2499, so the pieces fly at different
		// speeds.
		rigidbodyRef.AddExplosionForce(Random.Range(1800, 2500), position, 0);
		rate = 5;
		t = 0;
		detonated = true;
		delayTimer = 0f;
	}
	
	void Update ()
	{
		if(detonated)
		{
			delayTimer += Time.deltaTime;
			if(delayTimer > DELAY)
			{
				// t grows by 5 per second, so it reaches 1 about 0.2 s after the delay. The
				// clamped Lerp then yields clear.
				t += Time.deltaTime * rate;
				spriteRef.color = Color.Lerp(spriteRef.color, Color.clear, t);
				if(spriteRef.color == Color.clear)
				{
					// Stops the fade work once the sprite has reached clear.
					detonated = false;
				}
			}
		}
	}
}
