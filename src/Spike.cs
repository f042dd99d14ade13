/*
 * Kills the "bro" on contact: BrotherStateManager.Death moves him to respPoint and starts the
 * respawn pause.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    [SerializeField] Transform respPoint;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("bro"))
        {
            other.GetComponent<BrotherStateManager>().Death(respPoint.position);
        }
    }
}
