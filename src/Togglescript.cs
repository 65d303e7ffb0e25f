/*
 * Every frame, hides the Slider object while the toggle is on and shows it while the toggle is
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Togglescript : MonoBehaviour
{
    Toggle toggle;
    public GameObject Slider;
    private void Start()
    {
        toggle = GetComponent<Toggle>();
    }

    private void Update()
    {
       if(toggle.isOn)
        {
            Slider.SetActive(false);
        }
        else
        {
            Slider.SetActive(true);
        }
    }
}
