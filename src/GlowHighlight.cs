/*
 * Builds, for each renderer under this object that has no Border, a table of its materials plus a
 * green-glow copy and a red-glow copy of each, and swaps renderers between these tables on
 * request. ToggleGlow takes any original/glow table pair with a colour. HighLightValidPath
 * recolours only the green copies. Both "original" tables hold the same array per renderer, so
 * restoring from either gives back the same materials.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes an object glow by swapping its renderers' materials for copies whose "_GlowColor" is set,
/// one green set and one red set; the tables are rebuilt whenever the renderers change.
/// </summary>
public class GlowHighlight : MonoBehaviour
{
    public Dictionary<Renderer, Material[]> originalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> glowMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> redOriginalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> redGlowMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Color originalGlowColor = new Color(0f, 1f, 0f, 1f);
    public Color redOriginalGlowColor = new Color(1f, 0f, 0f, 1f);
    public Color validPathColor = new Color(1f, 1f, 0f, 1f);

    void Awake()
    {
        PrepareMaterialDictionaries();
    }

    /// <summary>
    /// New tables each time, since a copied prefab shares its tables with the original. Border
    /// pieces keep their own colour and are left out.
    /// </summary>
    public void PrepareMaterialDictionaries()
    {
        originalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
        glowMaterialDictionnary = new Dictionary<Renderer, Material[]>();
        redOriginalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
        redGlowMaterialDictionnary = new Dictionary<Renderer, Material[]>();
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            if (renderer.GetComponent<Border>() != null)
            {
                continue;
            }
            // Reading renderer.materials gives this renderer its own material instances, and those
            // instances are what a glow toggled off restores.
            Material[] originals = renderer.materials;
            Material[] glows = new Material[originals.Length];
            Material[] redGlows = new Material[originals.Length];
            for (int i = 0; i < originals.Length; i++)
            {
                // Each glow material is a separate copy, so setting "_GlowColor" on it leaves the
                // shown original untouched.
                glows[i] = new Material(originals[i]);
                glows[i].SetColor("_GlowColor", originalGlowColor);
                redGlows[i] = new Material(originals[i]);
                redGlows[i].SetColor("_GlowColor", redOriginalGlowColor);
            }
            originalMaterialDictionnary[renderer] = originals;
            glowMaterialDictionnary[renderer] = glows;
            // The same originals array goes into both tables, so green and red share one restore
            // state.
            redOriginalMaterialDictionnary[renderer] = originals;
            redGlowMaterialDictionnary[renderer] = redGlows;
        }
    }

    public void ToggleGlow(bool state, Dictionary<Renderer, Material[]> originals, Dictionary<Renderer, Material[]> glows, Color glowColor)
    {
        if (state)
        {
            // Resets the glow colour before swapping, because HighLightValidPath may have turned
            // the green copies yellow; without this a fresh selection could glow yellow.
            ResetGlowHighlight(glows, glowColor);
        }
        foreach (KeyValuePair<Renderer, Material[]> pair in originals)
        {
            // Skips renderers destroyed since the tables were built; glows must hold every key of
            // originals, or the lookup throws.
            if (pair.Key != null)
            {
                pair.Key.materials = state ? glows[pair.Key] : pair.Value;
            }
        }
    }

    public void ResetGlowHighlight(Dictionary<Renderer, Material[]> glows, Color glowColor)
    {
        foreach (Material[] materials in glows.Values)
        {
            foreach (Material material in materials)
            {
                material.SetColor("_GlowColor", glowColor);
            }
        }
    }

    public void HighLightValidPath()
    {
        // Recolours only the green copies; renderers already showing them turn yellow at once, and
        // the red set is left as it is.
        ResetGlowHighlight(glowMaterialDictionnary, validPathColor);
    }
}
