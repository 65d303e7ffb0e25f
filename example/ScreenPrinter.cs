/*
 * Turns the live scene into text and resolves that text back into objects. Print writes the active
 * scene's name, walks every root named Canvas depth first through PrintUi, and then appends
 * World's map lines. PrintUi and Find both build paths from Name, so a path copied from the
 * printout finds the same object for Host's commands.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints what is on the screen: each active object that shows something (text, sprite, colour, fill,
/// value, toggle), then the world: hexes, units, towns and the camera.
/// </summary>
public static class ScreenPrinter
{
    public static string Print()
    {
        StringBuilder screen = new StringBuilder();
        screen.Append("scene: ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).Append('\n');
        foreach (GameObject root in Engine.Roots().Where(root => root.name == "Canvas"))
        {
            PrintUi(root, root.name, screen);
        }
        World.Print(screen);
        return screen.ToString();
    }

    private static void PrintUi(GameObject go, string path, StringBuilder screen)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!go.activeInHierarchy)
        {
            return;
        }
        List<string> shown = new List<string>();
        if (go.TryGetComponent(out TMP_InputField input))
        {
            shown.Add("input \"" + input.text + "\"");
        }
        if (go.TryGetComponent(out TMP_Text text))
        {
            // Newlines are escaped so each object stays on one line.
            shown.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
        }
        if (go.TryGetComponent(out Image image))
        {
            string line = "image " + (image.sprite == null ? "none" : image.sprite.name) + " #" + ColorUtility.ToHtmlStringRGBA(image.color);
            // The colour is RGBA hex, so opaque white prints as FFFFFFFF; fill appears only below
            // 1, for example "fill 0.25".
            shown.Add(image.fillAmount < 1f ? line + " fill " + Number(image.fillAmount) : line);
        }
        if (go.TryGetComponent(out Slider slider))
        {
            shown.Add("slider " + Number(slider.value));
        }
        if (go.TryGetComponent(out Toggle toggle))
        {
            shown.Add("toggle " + (toggle.isOn ? "on" : "off"));
        }
        if (go.TryGetComponent(out Button _))
        {
            shown.Add("button");
        }
        // Objects with nothing to show get no line, but their children are still visited.
        if (shown.Count > 0)
        {
            screen.Append(path).Append(": ").Append(string.Join(", ", shown)).Append('\n');
        }
        foreach (Transform child in go.transform)
        {
            PrintUi(child.gameObject, path + "/" + Name(child), screen);
        }
    }

    /// <summary>
    /// A child's name in a path; among siblings of the same name, #2, #3... tell them apart.
    /// </summary>
    public static string Name(Transform child)
    {
        if (child.parent == null)
        {
            return child.name;
        }
        int same = 0;
        int rank = 0;
        foreach (Transform sibling in child.parent)
        {
            if (sibling.name == child.name)
            {
                same++;
                if (sibling == child)
                {
                    rank = same;
                }
            }
        }
        // The first sibling with a name keeps it plain and later ones get their rank: three Leave
        // siblings are Leave, Leave#2 and Leave#3.
        return same > 1 && rank > 1 ? child.name + "#" + rank : child.name;
    }

    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Roots are matched by plain name and the first match wins. A failed step leaves null,
        // which ends the loop and is returned.
        GameObject found = Engine.Roots().FirstOrDefault(root => root.name == names[0]);
        for (int i = 1; i < names.Length && found != null; i++)
        {
            found = found.transform.Cast<Transform>().FirstOrDefault(child => Name(child) == names[i])?.gameObject;
        }
        return found;
    }

    public static string Number(float value)
    {
        // At most two decimals, no trailing zeros and a dot separator: 0.5 gives 0.5, 1 gives 1,
        // and 0.333 gives 0.33.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
