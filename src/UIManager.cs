/*
 * Shows the run clocks and two bars. The anger bar rises by angryPlus with each hack and drops one
 * step every angrySpeed seconds, and reaching 19 raises LoseAnger. The skill bar grows by
 * skillPlus with each hack, and at 13 it unlocks the next of buttons and starts over, until five
 * are unlocked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    [SerializeField] private TMP_Text curTime;
    [SerializeField] private TMP_Text dinnerTime;
    [SerializeField] private TMP_Text HSTime;

    [SerializeField] LevelBarScript angryLevel;
    [SerializeField] LevelBarScript skillLevel;

    [SerializeField] private float angrySpeed;

    [SerializeField] private int[] skillPlus;
    [SerializeField] private int angryPlus;

    [SerializeField] GameObject[] buttons;

    public UnityEvent LoseAnger;

    private int curAngryLevel = 0;
    private float angryTimer;
    
    private int curSkillLevel = 0;
    private int curSkillCount = 0;

    bool finalLevelReached = false;

    void Start()
    {
        angryLevel.SetLevel(0);
        curAngryLevel = 0;
        skillLevel.SetLevel(0);
        curSkillLevel = 0;
        curSkillCount = 0;
        angryTimer = angrySpeed;
        foreach (var item in buttons)
        {
            item.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        angryTimer -= Time.fixedDeltaTime;
        if (angryTimer <= 0 && curAngryLevel >0)
        {
            curAngryLevel--;
            angryLevel.SetLevel(curAngryLevel);
            angryTimer = angrySpeed;
        }
    }
    public void AddHackLevel()
    {
        // A hack restarts the decay timer, so the bar falls only after a full angrySpeed with no
        // hacks.
        angryTimer = angrySpeed;
        curAngryLevel += angryPlus;
        
        // curAngryLevel is not capped, so LoseAnger fires again on each later hack.
        if(curAngryLevel >= 19){
            Debug.LogWarning("ANGRY LEVEL REACHED");
            LoseAnger?.Invoke();
            angryLevel.SetLevel(19);
        }
        else{
            angryLevel.SetLevel(curAngryLevel);
        }
        if(finalLevelReached) return;
        // skillPlus and buttons need at least five entries each. For example, a skillPlus[0] of 5
        // reaches 15 on the third hack and unlocks buttons[0].
        curSkillLevel += skillPlus[curSkillCount];
        if(curSkillLevel >= 13){
            buttons[curSkillCount].SetActive(true);
            curSkillCount++;
            curSkillLevel = 0;
            if(curSkillCount == 5)
            {
                finalLevelReached = true;
                return;
            }
            skillLevel.SetLevel(0);
        }else{
            skillLevel.SetLevel(curSkillLevel);
        }
    }

    public void SetCurTime(float time)
    {
        // Formats the time as m:ss with the seconds truncated: 75.3 gives 1:15, and 65 gives 1:05.
        curTime.text = $"{(int)(time / 60)}:{((time%60)>= 10 ? "" : "0")}{(int)(time % 60)}";
    }
    public void SetDinnerTime(float time)
    {
        dinnerTime.text = $"{(int)(time / 60)}:{((time%60)>= 10 ? "" : "0")}{(int)(time % 60)}";
    }
    public void SetHS(float time)
    {
        HSTime.text = $"{(int)(time / 60)}:{((time%60)>= 10 ? "" : "0")}{(int)(time % 60)}";
    }

}
