/*
 * Each menu button toggles one panel and plays the click sound. A panel hidden only by an inactive
 * parent reads as off and is set active.
 */
using UnityEngine;

public class NavBarManager : MonoBehaviour
{
    public GameObject exitNotif;
    public GameObject hacks;
    public GameObject anger;
    public SoundManager sound;

    public void OnStart(){
        exitNotif.SetActive(!exitNotif.activeInHierarchy);
        sound.MenuClick();
    }

    public void OnHacks(){
        hacks.SetActive(!hacks.activeInHierarchy);
        sound.MenuClick();
    }

    public void OnAnger()
    {
        anger.SetActive(!anger.activeInHierarchy);
        sound.MenuClick();
    }
}
