/*
 * Turns hack button presses into effects on the character. Each method applies its hack through
 * BrotherStateManager.Hack, starts the button lockout in HackButtonsManager and schedules Clear
 * after that hack's duration. The Wall hack only calls WallManager.StartPlacing.
 */
using DG.Tweening.Core.Easing;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// Clear means no hack is active: BrotherStateManager skips ManageHack for it, and its Hack method
/// treats Clear as a full reset.
/// </summary>
public enum Hacks{Jump,Slow,Low,Wall,Direction,Teleport,Clear};
public class HackManager : MonoBehaviour
{
    [SerializeField] private BrotherStateManager bro;
    [SerializeField] private WallManager wall;
    [SerializeField] private HackButtonsManager buttonsManager;
    [SerializeField] private float minTp = 1;
    [SerializeField] private float maxTp = 3;

    [Header("Время длительности хаков")]
    [SerializeField] private float directionHackTime = 5f;
    [SerializeField] private float jumpHackTime = 3f;
    [SerializeField] private float slowHackTime = 1f;
    [SerializeField] private float lowHackTime = 2f;
    [SerializeField] private float tpHackTime = 3f;

    public void JumpHackTime(){
        
        bro.Hack(Hacks.Jump);
        buttonsManager.ActivateHack(Hacks.Jump,jumpHackTime);
        // Invoke uses the method name as a string, so renaming Clear stops every scheduled end of
        // a hack.
        Invoke("Clear",jumpHackTime);
    }

    public void SlowHackTime(){
        bro.Hack(Hacks.Slow);
        buttonsManager.ActivateHack(Hacks.Slow,slowHackTime);
        Invoke("Clear",slowHackTime);
    }
    public void LowHackTime(){
        bro.Hack(Hacks.Low);
        buttonsManager.ActivateHack(Hacks.Low,lowHackTime);
        Invoke("Clear",lowHackTime);
    }
    public void WallHackTime(){
        wall.StartPlacing();
    }
    public void DirectionHackTime(){
        // Each use shortens this hack by 0.05 s, floored at 0.2, so 5 becomes 4.95, then 4.9.
        directionHackTime = math.max(0.2f,directionHackTime - 0.05f);


        buttonsManager.ActivateHack(Hacks.Direction,directionHackTime);

        bro.Hack(Hacks.Direction);
        Invoke("Clear",directionHackTime);

    }

    public void TeleportHack(){
        // The freeze shrinks by 0.1 s per use, floored at 0.1, while the button lockout starts
        // from a fixed 0.5 s, to which reactivateDelay is added.
        tpHackTime = math.max(0.1f,tpHackTime - 0.1f);
        buttonsManager.ActivateHack(Hacks.Teleport,0.5f);
        // Moves the character back along x by a random float between minTp and maxTp, 1 to 3 units
        // by default, before freezing him.
        bro.transform.position -= Vector3.right * Random.Range(minTp,maxTp);
        bro.Hack(Hacks.Teleport);
        Invoke("Clear",tpHackTime);
    }

    public void Clear()
    {
        bro.Hack(Hacks.Clear);
        Debug.Log("clearing jump");
    }
    public void React()
    {
        bro.React();
        Debug.Log("reacting  jump");
    }

    
}
