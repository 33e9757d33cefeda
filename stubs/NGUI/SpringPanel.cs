// Stand-in for NGUI's SpringPanel: eases its object's localPosition to a target, then disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = go.AddComponent<SpringPanel>();
        }
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }

    private void Update()
    {
        // Scaled time, so timeScale 0 freezes it; NGUI's SpringPanel moves by real time.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(strength * Time.deltaTime));
        if (Vector3.Distance(transform.localPosition, target) < 0.001f)
        {
            transform.localPosition = target;
            enabled = false;
        }
    }
}
