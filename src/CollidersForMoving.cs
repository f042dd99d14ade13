/*
 * Passes trigger enter and exit events from colliders tagged MovingPlatform to the onEnter and
 * onExit UnityEvents, and ignores every other tag.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollidersForMoving : MonoBehaviour
{
    public UnityEvent onEnter;
    public UnityEvent onExit;
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("yes?");
        if (!other.CompareTag("MovingPlatform")) return;
        onEnter?.Invoke();
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("MovingPlatform")) return;
        onExit?.Invoke();
    }
}
