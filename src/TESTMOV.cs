/*
 * Gives its Rigidbody2D an x velocity of 10 at start and eases it to 0 over one second with
 * DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class TESTMOV : MonoBehaviour
{
    void Start()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.linearVelocityX = 10;
        DOTween.To(()=> rb.linearVelocityX, x=> rb.linearVelocityX = x, 0, 1);
    }

    void Update()
    {
        
    }
}
