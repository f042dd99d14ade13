/*
 * Runs a loop of timed attempts. While a run is active, each physics tick adds to the run clock,
 * lowers the dinnerTime countdown and sends both to UIManager. A run ends when FinishFlag calls
 * EndRun or when the clock reaches maxRunTime, and either way StartNewRun is scheduled
 * delayBetweenRuns later. StartNewRun resets BrotherStateManager to the start position and the
 * first target.
 */
using UnityEngine;
using UnityEngine.Events;

public class BroRunsManager : MonoBehaviour
{

    private int curRun = 0;
    private float curRunTime = 0f;

    [SerializeField] private float goalTime = 50f;
    [SerializeField] private float maxRunTime = 70f;

    [SerializeField] private float delayBetweenRuns = 5f;
    [SerializeField] private float dinnerTime;


    private bool running = false;

    private BrotherStateManager broState;
    [SerializeField] private UIManager uimanager;

    [SerializeField] private AudioSource bgmusic;
    public UnityEvent Victory;
    public UnityEvent LoseTime;


    public SoundManager soundManager;

    void Start()
    {
        broState = GetComponent<BrotherStateManager>();
        uimanager.SetHS(goalTime);
        // Invoke looks methods up by their string names, so renaming BGMusic or StartNewRun
        // silently stops these calls.
        Invoke("BGMusic", 5f);
        soundManager.STARTING();
        Invoke("StartNewRun",5f);
    }

    private void FixedUpdate()
    {
        if (!running) return;
        curRunTime += Time.fixedDeltaTime;
        dinnerTime -= Time.fixedDeltaTime;
        uimanager.SetCurTime(curRunTime);
        uimanager.SetDinnerTime(dinnerTime);
        // Nothing here stops the run or resets dinnerTime, so Victory fires on each tick while the
        // countdown stays at or below zero.
        if(dinnerTime <= 0f){
            Victory?.Invoke();
        }
        if (curRunTime >= maxRunTime)
        {
            EndRunTime(); 
        }
    }

    public void StartNewRun()
    {
        curRun ++;
        curRunTime = 0;
        running = true;
        uimanager.SetCurTime(0f);
        broState.ResetRun();
    }

    public void EndRun()
    {
        soundManager.FinishLine();
        running = false;

        // A finish faster than goalTime raises LoseTime, and a finish at or over it plays only
        // BadTime.
        if(curRunTime < goalTime)
        {
            LoseTime?.Invoke();
        } else {
        soundManager.BadTime();
        }
        // Each finish lowers both delays by 1.2 s, floored at 0, so with the defaults of 0.7 and 1
        // both are 0 after the first finish.
        broState.delayAfterjump = Mathf.Max(0f,broState.delayAfterjump - 1.2f);
        broState.respDelay = Mathf.Max(0f,broState.respDelay - 1.2f);
        Invoke("StartNewRun",delayBetweenRuns);
    }
        public void EndRunTime()
    {
        running = false;
        soundManager.FinishEarly();

        Invoke("StartNewRun",delayBetweenRuns);
    }

    public void BGMusic()
    {
        bgmusic.Play();
    }
}
