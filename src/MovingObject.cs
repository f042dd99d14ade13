/*
 * Moves the object back and forth forever between its start and a point offset by speedX*dur and
 * speedY*dur, e.g. 15 units right for speedX 5 and dur 3.
 */
using DG.Tweening;
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    public float speedX = 5;
    public float speedY;
    public float dur = 3;

    void Start()
    {
        Vector3 to = transform.position + Vector3.right * speedX * dur + Vector3.up * speedY * dur;
        transform.DOMove(to,dur).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
    }
}
