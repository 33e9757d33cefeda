using UnityEngine;

public class RotateCamera : MonoBehaviour {
	public float rotationSpeed = 7.0F;
    
    // Update is called once per frame
    void Update () {
        // Degrees per second about the local z axis, independent of frame rate.
        transform.Rotate(new Vector3(0, 0, 1), rotationSpeed * Time.deltaTime);
    }
}
