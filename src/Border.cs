/*
 * Colours a map border with the colour of the civilization that owns its hex, each time the border
 * is enabled.
 */
using Mirror;
using UnityEngine;

public class Border : MonoBehaviour
{
    public Hex myHex;
    public void OnEnable()
    {
        BorderColor();
    }
    public void BorderColor()
    {
        if (myHex == null)
        {
            return;
        }
        // A hex with no civilization leaves the material's colour unchanged.
        if (myHex.civilization != null)
        {
            gameObject.GetComponent<Renderer>().material.SetColor("_BaseColor", myHex.civilization.civColor);
        }
    }
}
