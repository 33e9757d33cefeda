using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
	/// <summary>
	/// 3000 is Unity's Transparent queue.
	/// </summary>
	public int renderQueue = 3000;
	private Material mMat;

	private void Start ()
	{
		// Start by finding a renderer (MeshRenderer or SkinnedMeshRenderer)
		UnityEngine.Renderer mr = renderer;

		// No renderer? Maybe it's a particle system
		if (mr == null) {
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if(ps != null)
				mr = ps.renderer;
		}

		// Renderer found? Adjust its material's render queue
		if (mr != null) {
			// A copy of the shared material, so changing the queue leaves other renderers on that
			// material untouched.
			mMat = new Material(mr.sharedMaterial);
			mMat.renderQueue = renderQueue;
			mr.material = mMat;
		}
	}

	void OnDestroy () {
		// Should always destroy any dynamically created materials
		if (mMat != null)
			Destroy(mMat);
	}
}
