/*
 * Lets the character ride a platform by making him a child of platfrom while he is inside this
 * trigger, and moving him back to the scene root on exit.
 */
using UnityEngine;

public class PlatfromChill : MonoBehaviour
{
    public GameObject platfrom;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("bro"))
        {
            other.transform.parent = platfrom.transform;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("bro"))
        {
            other.transform.parent = null;
        }
    }
}
