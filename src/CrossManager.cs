/*
 * Spreads hit effects over fixed pools. Crosses, ticks and world damage each use their first
 * inactive member, and a request is dropped when all of them are busy. Bullet holes are reused in
 * a cycle.
 */
using UnityEngine;

public class CrossManager : MonoBehaviour {
	public Cross[] crosses;
	public Cross[] ticks;
	public WorldDamage[] worldDamages;
	public GameObject bulletHoleContainer;
	public ParticleSystem testSystem;
	private GunFlash[] bulletHoles;
	private int bulletIndex = 0;

	// Use this for initialization
	void Start () {
		bulletHoles = bulletHoleContainer.GetComponentsInChildren<GunFlash> ();
	}

	public void ShowCross(Vector3 position) {
		foreach(Cross c in crosses) {
			if(!c.isActive) {
				c.Deploy(position);
				break;
			}
		}
	}

	public void ShowDamage(Vector3 position) {
		foreach(WorldDamage c in worldDamages) {
			if(!c.isActive) {
				c.Deploy(position);
				break;
			}
		}
	}
	
	public void ShowTick(Vector3 position) {
		foreach(Cross c in ticks) {
			if(!c.isActive) {
				c.Deploy(position);
				break;
			}
		}
	}

	public void ShowBulletHole(Vector3 position) {
		// The index is advanced before use, so with three holes the calls use slots 1, 2, 0, 1 and
		// so on.
		bulletIndex++;
		if (bulletIndex >= bulletHoles.Length) {
			bulletIndex = 0;
		}
		bulletHoles [bulletIndex].transform.position = position;
	}


	/// <summary>
	/// Only world damage needs resetting, because crosses free themselves after fading.
	/// </summary>
	public void Reset() {
		foreach(WorldDamage c in worldDamages) {
			c.Reset();
		}
	}
}
