/*
 * Moves and spins the object at fixed per-second rates. After an initial dieAfter delay, it checks
 * once a second whether the object is off camera, and destroys it once it is.
 */
using UnityEngine;
using System.Collections;

public class MoveScript : MonoBehaviour 
{
    public Vector3 velocity;
    public Vector3 rotation;

    public float dieAfter;
    public float waitAfterInvisible;

    void Start()
    {
        StartCoroutine(CheckDie());
    }

    private IEnumerator CheckDie()
    {
        yield return new WaitForSeconds(dieAfter);
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Viewport coordinates outside 0..1 mean off screen. After waitAfterInvisible the
            // object is destroyed, even if it has come back into view.
            Vector3 viewport = Camera.main.WorldToViewportPoint(transform.position);
            if (viewport.x < 0f || viewport.x > 1f || viewport.y < 0f || viewport.y > 1f)
            {
                yield return new WaitForSeconds(waitAfterInvisible);
                Destroy(gameObject);
                yield return null;
            }
        }
    }

    void Update()
    {
        // Scaling by deltaTime makes velocity and rotation per-second rates.
        transform.position += velocity * Time.deltaTime;
        transform.Rotate(rotation * Time.deltaTime);
    }
}
