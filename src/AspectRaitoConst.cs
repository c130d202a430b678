/*
 * Fixes the attached camera's aspect ratio to width divided by height at start.
 */
using UnityEngine;

public class AspectRaitoConst : MonoBehaviour
{
    public float width = 480;
    public float height = 800;

    private void Start()
    {
        gameObject.GetComponent<Camera>().aspect = width / height;
    }
}
