/*
 * Moves the character through a fixed list of Target waypoints. Each physics tick reads the
 * current target's action and walks, jumps or waits. CompleteAction or a Target trigger then moves
 * him to another entry. Two things pause that loop: the freeze flag, set by Awake, by landing
 * after a jump, by Teleport or by React, and the respawn countdown after Death. Hacks from
 * HackManager change moveSpeed or jumpForce or freeze him, and Clear restores the saved values.
 */
using DG.Tweening;
using System;
using System.Collections;
using Unity.Mathematics;
using UnityEngine;

public class BrotherStateManager : MonoBehaviour
{
    [SerializeField] public float moveSpeed = 4f;
    [SerializeField] public float jumpForce  = 10f;
    [SerializeField] private float groundCheckRadius = 0.2f;
    [SerializeField] private float spikeDistance = 2f;
    public float delayAfterjump = 0.7f;
    public float respDelay = 1f;

    [SerializeField] private Transform groundCheckPoint;
    [SerializeField] private LayerMask whatIsGround;
    [SerializeField] Target[] targets;
    [SerializeField] Transform startPos;

    [SerializeField] SpriteRenderer visual;
    [SerializeField] Animator broAim;

    private int curTarget = 0;

    private Rigidbody2D rb;
    private Hacks hack = Hacks.Clear;

    private bool jumpInput = false;
    private bool isGrounded = false;
    private bool isWaiting = false;
    private bool lastCheckGround = true;

    public SoundManager soundManager;

    LayerMask spikeMask;
    float respWaiting = 0;
    bool freeze = false;
    private bool currentlyReacting = false;

    float origMoveSpeed;
    float origJumpForce;

    bool justJumped;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        spikeMask = LayerMask.GetMask("Spike");
        // He starts frozen until a Clear, called by ResetRun at the start of a run or by Death,
        // lets him move.
        freeze = true;
        // These originals let Clear undo the Slow, Low and Direction hacks, which halve or flip
        // the live values.
        origMoveSpeed = moveSpeed;
        origJumpForce = jumpForce;
    }
    private void FixedUpdate()
    {
        isGrounded = Physics2D.OverlapCircle(groundCheckPoint.position, groundCheckRadius, whatIsGround);
        broAim.SetBool("InAir",!isGrounded);
        // A landing is the first grounded tick after an airborne one that followed a jump. It
        // freezes him for delayAfterjump seconds, and BroRunsManager shortens that pause after
        // each finish.
        if(isGrounded && !lastCheckGround && justJumped){
            justJumped = false;
            Freeze();
            StartCoroutine(Unfreeze());
        }
        lastCheckGround = isGrounded;
        // The hack runs before the freeze check, so the Jump hack keeps hopping even while he is
        // frozen.
        if(hack != Hacks.Clear)
            ManageHack();
        if (freeze) return;
        if (respWaiting > 0)
        {
            
            respWaiting -= Time.fixedDeltaTime;
            
            return;
        }
        switch (targets[curTarget].targetlAction)
        {
            case TargetlAction.Walk:
                Move(targets[curTarget].direction);
                break;
            // Jump only lifts off when grounded, but the action completes either way, so a jump
            // target reached in the air is passed over.
            case TargetlAction.Jump:
                StopMove(0);
                jumpInput = true;
                Jump();
                CompleteAction();
                break;
            case TargetlAction.Wait:
                StopMove(0);
                // A target flagged waitingForCondition holds here until StopWait clears the flag
                // or a Target trigger changes the state. isWaiting keeps the timed completion from
                // being scheduled on every tick.
                if (!targets[curTarget].waitingForCondition &&!isWaiting)
                {
                    isWaiting = true;
                    Invoke("CompleteAction",targets[curTarget].duration);
                }
                break;
        }

        
    }

    void Move(int direction)
    {
        // The sign comes from both direction and moveSpeed, so after the Direction hack he walks
        // the other way, while the sprite and the spike ray still follow direction.
        rb.linearVelocityX = direction * moveSpeed;
        broAim.SetBool("Walking",true);
        if (direction>0)
        {
            visual.flipX = false;
        }
        else if (direction<0)
        {
            visual.flipX = true;
        }
        // The ray starts one unit below the pivot and reaches spikeDistance ahead. A hit on the
        // Spike layer that is also tagged "spike" stops him and calls Jump, which lifts off only
        // when he is grounded.
        RaycastHit2D spike = Physics2D.Raycast((Vector2)transform.position- Vector2.up, Vector2.right * direction,spikeDistance, spikeMask);
        Debug.DrawRay(transform.position - Vector3.up, Vector2.right * direction, Color.aquamarine);
        if (spike.collider != null)
        {
            Debug.Log(spike.collider.tag);
            if(spike.collider.CompareTag("spike"))
            {
                rb.linearVelocityX = 0;
                jumpInput = true;
                Jump();
            }
        }
    }
    /// <summary>
    /// Ends the landing freeze after delayAfterjump, and sets freeze false whatever else has frozen
    /// him in the meantime.
    /// </summary>
    IEnumerator Unfreeze(){
        yield return new WaitForSeconds(delayAfterjump);
        freeze = false;
    }
    void ManageHack()
    {
        switch (hack)
        {
            case Hacks.Jump:
                jumpInput = true;
                Jump();
                break;
        }

    }
    void StopMove(float dur =0)
    {
        broAim.SetBool("Walking",false);
        if(rb.linearVelocityX == 0)
        return;
        // Velocity eases to zero over 0.1 s through DOTween instead of stopping at once. The early
        // return skips the tween when he is already still.
        DOTween.To(()=> rb.linearVelocityX, x=> rb.linearVelocityX = x, 0, 0.1f);
    }
    void Jump()
    {
        // jumpInput is consumed even when he is airborne, so a request is never held over until
        // landing.
        if(jumpInput && isGrounded)
        {
            rb.linearVelocityY = jumpForce;
            justJumped = true;
        }
        jumpInput = false;
    }

    void CompleteAction()
    {
        // This also cancels any pending timed wait, which is scheduled again once he is free.
        // While frozen, the target index does not advance.
        CancelInvoke();
        isWaiting = false;
        if(freeze)
        return;
        Debug.Log("completed");
        StopMove();
        targets[curTarget].Complete();
        
        curTarget++;
    }
    public void SetNewState(Target newTarget)
    {
        Debug.Log("manualChange");
        StopMove();
        targets[curTarget].Complete();
        isWaiting = false;


        curTarget =  Array.IndexOf(targets,newTarget);
    }
    public void Death(Vector3 position)
    {
        soundManager.Death();
        Debug.Log("death");
        StopMove();
        transform.position = position;
        respWaiting = respDelay;
        // Because hack is set straight to Clear here, the Clear that HackManager runs later hits
        // the same-hack return in Hack and does nothing.
        hack = Hacks.Clear;
        justJumped = false;
        lastCheckGround = true;
        Clear();
    }
    public void ResetRun()
    {
        transform.position = startPos.position;
        curTarget = 0;
        Clear();
    }

    public void Freeze()
    {
        StopMove();
        freeze = true;
    }
    public void React()
    {
        currentlyReacting = true;
        freeze = true;
    }
    
    
    public void Hack(Hacks _hack)
    {
        // A repeat of the active hack is ignored. Any other hack clears currentlyReacting.
        if(hack == _hack) return;
        hack = _hack;
        currentlyReacting = false;
        if(_hack == Hacks.Clear){

            Clear();
            return;
        }
        // Slow and Low scale from the saved originals, but moveSpeed is not reset between
        // different hacks: with moveSpeed 4, Slow gives 2 and a following Direction gives -2.
        if(hack == Hacks.Slow){
            moveSpeed = origMoveSpeed *0.5f;
        }
        else if(hack == Hacks.Low){
            jumpForce = origJumpForce*0.5f;
        }
        else if (hack == Hacks.Direction)
        {
            // Flips the walking direction. The Jump hack's hop on every step is ManageHack's.
            moveSpeed *= -1f;
        }
        else if(hack == Hacks.Teleport){
            StopMove();
            freeze = true;
        }
    }
    
    public void Clear()
    {
        // Cancels every pending Invoke on this component, including timed waits, which start
        // again.
        CancelInvoke();
        isWaiting = false;
        freeze = false;
        moveSpeed = origMoveSpeed;
        jumpForce = origJumpForce;
    }
}
