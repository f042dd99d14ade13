/*
 * Each frame sets the layer's x to its start plus the camera's x times paralaxEffect, so with 0.5
 * and the camera at 10 it sits 5 units over.
 */
using UnityEngine;

public class ParallaxScript : MonoBehaviour
{
    private float startPos;

    public GameObject cam;
    public float paralaxEffect;
    void Start()
    {
        startPos = transform.position.x;
    }

    void Update()
    {
        float dist = cam.transform.position.x * paralaxEffect;
        transform.position = new Vector3(startPos + dist, transform.position.y, transform.position.z); 
    }
}
