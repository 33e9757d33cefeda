/*
 * A moving target that can be shot and blown into fragments, then reused. Init gathers the
 * ExplosionPiece children. Deploy places, activates and faces the target with a horizontal speed,
 * which Update applies until Hit marks it shot. isActive then turns false about one second later.
 * Remove hides the target offscreen and restores its collider and fragments for the next Deploy.
 * Civilians explode after a brief delay; others explode at once.
 */
using UnityEngine;
using System.Collections;

public class Target : MonoBehaviour
{
	public Transform explosionModel;
	public GameObject model;
	public SpriteRenderer baseSprite;

	public bool isActive = false;
	public bool civilian = false;
	public bool autoWeapon = false;
	public bool combo = false;
	public bool bonus = false;
	public bool stationary = false;
	public bool isPattern = false;
	public float xVelocity = 0;
	public float xScale = 0;
	public bool shot = false;

	private BoxCollider boxCollider;
	private Vector3 colliderSize;
	private Vector3 offScreen = new Vector3(-2000, -2000);
	private float shotTimer = 0f;
	private ExplosionPiece[] explosionPieces;

	public void Init()
	{
		int sortingOrder = model.GetComponent<SpriteRenderer>().sortingOrder;
		explosionPieces = new ExplosionPiece[explosionModel.childCount];
		for(int i = 0; i < explosionPieces.Length; i++)
		{
			explosionPieces[i] = explosionModel.GetChild(i).GetComponent<ExplosionPiece>();
			// Each piece sorts one above the previous, starting at the model's own order, so the
			// fragments layer in a fixed order.
			explosionPieces[i].Init(sortingOrder + i);
		}
	}

	public void Deploy(float xVelocity, Vector3 newPosition)
	{
		if(boxCollider == null)
		{
			boxCollider = GetComponent<BoxCollider>();
			colliderSize = boxCollider.size;
		}
		if(!civilian)
		{
			Vector3 size = colliderSize;
			// Width grows with speed, for example xVelocity -40 adds 2. It starts from the stored
			// colliderSize each time, so repeated deploys don't stack.
			size.x += Mathf.Abs(xVelocity/20);
			boxCollider.size = size;
		}

		stationary = (xVelocity == 0);
		this.xVelocity = xVelocity;
		transform.position = newPosition;
		gameObject.SetActive(true);
		isActive = true;
		baseSprite.color = Color.white;
        Vector3 scale = transform.localScale;
		// Flips the sprite to face the direction of travel. Zero velocity uses -xScale.
		scale.x = (xVelocity>0) ? xScale: -xScale;
		transform.localScale = scale;
		collider.enabled = true;
	}

	void Update()
	{
		if(isActive)
		{
			if(shot)
			{
				shotTimer += Time.deltaTime;
				if(shotTimer > 1f)
				{
					// This only stops Update's work; the object stays visible until Remove.
					isActive = false;
				}
			}
			else
			{
				// Only x is replaced; the y and z of the current velocity are kept.
				Vector3 velocity = rigidbody.velocity;
				velocity.x = xVelocity;
				rigidbody.velocity = velocity;
			}
		}
	}

	void DetonateExplosion(Vector3 position)
	{
		// The argument is overwritten, so explosions centre on the target. The integer
		// Random.Range(-1,1) shifts each axis by -1 or 0.
		position = this.transform.position;
		position.x += Random.Range(-1,1);
		position.y += Random.Range(-1,1);
		explosionModel.gameObject.SetActive(true);
		for(int i = 0; i < explosionPieces.Length; i++)
		{
			explosionPieces[i].Detonate(position);
		}
	}

	private IEnumerator DelayExplosion(Vector3 touchPosition)
	{
		yield return new WaitForSeconds(0.04f);
		baseSprite.color = Color.clear;
		DetonateExplosion(touchPosition);
	}

	public void Hit(Vector3 touchPosition)
	{
		if(PlayerControls.isPlaying && !shot)
		{
			if(civilian)
			{
				// Civilians wait 0.04 s before vanishing and exploding.
				StartCoroutine(DelayExplosion(touchPosition));
			}
			else
			{
				baseSprite.color = Color.clear;
				DetonateExplosion(touchPosition);
			}
			// Set at once even on the delayed path, so a second Hit during the delay is ignored.
			shot = true;
			rigidbody.velocity = Vector3.zero;
			collider.enabled = false;
		}
	}

	public void Pause()
	{
		// Update then holds the target still horizontally until the next Deploy.
		xVelocity = 0;
	}

	public void Remove()
	{
		isActive = false;
		gameObject.SetActive(false);
		shotTimer = 0f;
		shot = false;
		transform.position = offScreen;
		// Undoes the widening applied by Deploy.
		boxCollider.size = colliderSize;
		ResetExplosionPieces();
	}

	private void ResetExplosionPieces()
	{
		for(int i = 0; i < explosionPieces.Length; i++)
		{
			explosionPieces[i].Reset();
		}
		explosionModel.gameObject.SetActive(false);
	}
}
