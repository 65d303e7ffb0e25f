/*
 * Copies the slider's value into this object's Image fill amount every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slide : MonoBehaviour
{
    private Image Filler;
    public Slider slider;
    void Start()
    {

       Filler = GetComponent<Image>();
    }

    
    void Update()
    {
        Filler.fillAmount = slider.value;
    }
}
