/*
 * Locks all six hack buttons for a shared period after any hack and shows the seconds left.
 * ActivateHack plays the reaction sound, starts the chosen button's own cooldown, raises the bars
 * through UIManager and schedules Reactivate after the hack's duration plus reactivateDelay.
 * Reactivate turns the buttons back on, except those still cooling down and the one used last.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HackButtonsManager : MonoBehaviour
{
    public float reactivateDelay = 5f;

    public UIManager uimanager;

    public TMP_Text scoreCD;

    [Header("Кнопки")]
    public HackButton jumpButton;

    public HackButton slowButton;
    public HackButton lowButton;
    public HackButton wallButton;
    public HackButton directionButton;
    public HackButton tpButton;

    public SoundManager soundManager;

    public Image overHacks;

    private Hacks lastHack;
    private bool deactivate =false;

    private float cd;
    void Start()
    {
        scoreCD.enabled=false;
    }

    private void Update()
    {
        // While locked, every frame disables all buttons again, so a HackButton whose EndCD runs
        // during the lockout is switched off again on the next frame.
        if(deactivate){
            DeactivateButtons();
            // Rounding happens before the decrement, so with cd at 8 the label first reads 8 and
            // shows 0 only for about the last half second.
            scoreCD.text = Mathf.Round(cd).ToString();
            cd -= Time.deltaTime;
        }
    }

    public void ActivateHack(Hacks hack,float dur)
    {
        soundManager.HackReaction(hack == Hacks.Teleport);

        lastHack = hack;
        switch (hack)
        {
            case Hacks.Jump: 
                jumpButton.ActivateHack(dur);
                break;
            case Hacks.Low:
                lowButton.ActivateHack(dur);
                break;
            case Hacks.Wall:
                wallButton.ActivateHack(dur);
                break;
            case Hacks.Direction:
                directionButton.ActivateHack(dur);
                break;
            case Hacks.Slow:
                slowButton.ActivateHack(dur);
                break;
            case Hacks.Teleport:
                tpButton.ActivateHack(dur);
                break;
        }
        DeactivateButtons();
        overHacks.enabled = true;
        uimanager.AddHackLevel();
        scoreCD.enabled=true;
        
        // For example, a 3 s hack with reactivateDelay 5 locks the buttons for 8 s, and the hack's
        // own button starts its cooldown at 3 s.
        cd= dur + reactivateDelay;
        Invoke("Reactivate",cd);
    }

    public void Reactivate()
    {
        overHacks.enabled = false;
        scoreCD.enabled=false;
        deactivate = false;
        jumpButton.Activate();
        slowButton.Activate();
        lowButton.Activate();
        directionButton.Activate();
        tpButton.Activate();
        wallButton.Activate();
        // The last-used button stays off after the lockout and comes back only when its own EndCD
        // runs later or at the next Reactivate.
        switch (lastHack)
        {
            case Hacks.Jump: 
                jumpButton.Deactivate();
                break;
            case Hacks.Low:
                lowButton.Deactivate();
                break;
            case Hacks.Wall:
                wallButton.Deactivate();
                break;
            case Hacks.Direction:
                directionButton.Deactivate();
                break;
            case Hacks.Slow:
                slowButton.Deactivate();
                break;
            case Hacks.Teleport:
            tpButton.Deactivate();
                break;
        }
    }

    public void DeactivateButtons()
    {
        deactivate = true;
        jumpButton.Deactivate();
        slowButton.Deactivate();
        lowButton.Deactivate();
        directionButton.Deactivate();
        tpButton.Deactivate();
        wallButton.Deactivate();
    }
}
