/*
 * Plays the game's clips on two sources: systemSounds for interface and event cues, and the
 * AudioSource on this object for spoken reactions. Each call swaps the clip and restarts its
 * source, so a new cue cuts off whatever that source was playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    

    public AudioClip[] reactions;
    public AudioClip firstReaction;
    public AudioClip tpReaction;

    public AudioClip anger;
    public AudioClip defeat;
    public AudioClip victory;

    public AudioClip badTimeOld;
    public AudioClip badTimeYoung;

    public AudioClip finishEarly;

    public AudioClip menuClick;

    public AudioClip victoryNotif;
    public AudioClip defeatNotif;

    public AudioClip jumpSound;
    public AudioClip reachedFinishLine;
    
    public AudioClip deathSound;
    public AudioClip hackSound;

    public AudioClip startingSound;
    public AudioSource systemSounds;

    bool tpUsed = false;
    bool firstUsed = false;
    private AudioSource audioSource;
    void Start()
    {
        // audioSource is set only here, so methods that use it need Start to have run.
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The very first hack of any kind gets firstReaction. After that, the first teleport gets
    /// tpReaction once, and every other hack a random entry of reactions, since the int Range
    /// excludes reactions.Length.
    /// </summary>
    public void HackReaction(bool tp = false)
    {
        systemSounds.clip = hackSound;
        systemSounds.Play();
        if (!firstUsed)
        {
            audioSource.clip = firstReaction;
        }
        else
        {
            if (tp && !tpUsed)
            {
                tpUsed = true;
                audioSource.clip = tpReaction;
            }
            else
            {
                audioSource.clip = reactions[Random.Range(0, reactions.Length)];
            }
        }
        firstUsed = true;

        audioSource.Play();
    }

    public void Anger()
    {
        systemSounds.clip = defeatNotif;
        systemSounds.Play();
        audioSource.clip = anger;
        audioSource.Play();
    }

    public void Defeat()
    {
        systemSounds.clip = defeatNotif;
        systemSounds.Play();
        audioSource.clip = defeat;
        audioSource.Play();
    }

    public void Victory()
    {
        systemSounds.clip = victoryNotif;
        systemSounds.Play();
        audioSource.clip = victory;
        audioSource.Play();
    }
    public void MenuClick()
    {
        systemSounds.clip = menuClick;
        systemSounds.Play();
    }
    public void Death()
    {
        systemSounds.clip = deathSound;
        systemSounds.Play();
    }
    public void FinishLine()
    {
        
        systemSounds.clip = reachedFinishLine;
        systemSounds.Play();
    }
    public void BadTime(){
        
        // The int Range(0, 2) returns 0 or 1, an even pick between the two clips.
        if (Random.Range(0, 2) == 0)
        {
            audioSource.clip = badTimeOld;

        }
        else
        {
            audioSource.clip = badTimeYoung;
        }
        audioSource.Play();
    }

    public void FinishEarly(){
        
        audioSource.clip = finishEarly;
        audioSource.Play();

    }

    public void STARTING()
    {
        systemSounds.clip = startingSound;
        systemSounds.Play();

    }
}
