/*
 * A waypoint in BrotherStateManager's list that supplies the action, the walk direction and the
 * wait time. onComplete runs when the character finishes this target or is switched away from it.
 * Entering its trigger switches him to this target. An inactive target has its collider turned
 * off, so he reaches it only when the list advances.
 */
using UnityEngine;
using UnityEngine.Events;

public enum TargetlAction {Walk, Jump, Wait}
public class Target : MonoBehaviour
{
    public BrotherStateManager bro;
    public TargetlAction targetlAction;
    public float duration;
    public bool waitingForCondition;
    public UnityEvent onComplete;
    public int direction = 1;

    public bool inactive = false;
    private void Start()
    {
        if(inactive) GetComponent<Collider2D>().enabled = false;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("bro")) return;
        bro.SetNewState(this);
    }

    public void Complete()
    {
        
        onComplete.Invoke();
    }
    
    /// <summary>
    /// StopWait lets a Wait target schedule its timed completion on the next tick, and StartWait
    /// makes it hold.
    /// </summary>
    public void StopWait() => waitingForCondition = false;
    public void StartWait() => waitingForCondition = true;
}
