/*
 * Ends the current run through BroRunsManager.EndRun when a collider tagged "bro" enters this
 * trigger.
 */
using UnityEngine;

public class FinishFlag : MonoBehaviour
{
    [SerializeField] private BroRunsManager runsManager;
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("bro")) return;
        runsManager.EndRun();
    }
}
