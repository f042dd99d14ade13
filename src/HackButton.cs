/*
 * Runs one hack button's cooldown. ActivateHack waits for the hack's duration, then StartCD shows
 * a slider that DOTween drains from 1 to 0 over CD seconds, and EndCD hides the slider and enables
 * the button again. While currentlyCD is set, Activate leaves the button disabled, so
 * HackButtonsManager can enable all buttons without cutting a cooldown short.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HackButton : MonoBehaviour
{
    public float CD;
    public Slider sliderCD;
    public bool currentlyCD;

    void Start()
    {
        sliderCD.gameObject.SetActive(false);
    }
    
    public void ActivateHack(float duration)
    {
        Invoke("StartCD",duration);
    }

    public void StartCD()
    {
        sliderCD.gameObject.SetActive(true);
        GetComponent<Image>().color = Color.white;
        sliderCD.value = 1;
        currentlyCD = true;
        DOTween.To(()=> sliderCD.value, x=> sliderCD.value = x, 0f, CD);
        Invoke("EndCD",CD);
    }

    public void EndCD()
    {
        sliderCD.gameObject.SetActive(false);
        currentlyCD=false;
        Activate();
    }

    public void Activate()
    {
        if (currentlyCD) return;
        GetComponent<Button>().interactable = true;
        GetComponent<Image>().color = Color.white;
    }

    public void Deactivate()
    {
        GetComponent<Button>().interactable = false;
    }
}
