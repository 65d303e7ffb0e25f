/*
 * Drives the game from typed text commands. The constructor resets the engine, registers the
 * builders for the menu and game scenes, and loads the first one. Execute splits each line into
 * words and maps the first word to simulated key, pointer, drag, text or hex-mouse input, each
 * followed by one or more engine frames. Object paths are written the way ScreenPrinter prints
 * them and are resolved through Find, which refuses inactive objects. Any failure inside a
 * command, such as a missing word or a bad number, comes back as an "error:" line and does not end
 * the session.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays Unity's part: registers the two scenes, loads the menu and turns each typed command into input
/// and frames. Execute returns what the command prints, or null for quit.
/// </summary>
public class Host
{
    public Host()
    {
        Engine.Reset();
        Engine.AddScene("MainMenu", Scenes.BuildMenu);
        Engine.AddScene("gameScene", Scenes.BuildGame);
        // Loads build index 0, the menu according to the class summary, then advances frames
        // through the same Wait call the 'wait' command reports.
        SceneManager.LoadScene(0);
        Engine.Wait();
    }

    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line prints nothing and runs no frame.
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            switch (words[0])
            {
                case "quit":
                    // Null rather than text tells the caller to stop reading input.
                    return null;
                case "frames":
                    // The count is parsed again on each pass: "frames 3" runs Engine.Frame three
                    // times, and zero or a negative count runs none.
                    for (int i = 0; i < int.Parse(words[1]); i++)
                    {
                        Engine.Frame();
                    }
                    return "";
                case "wait":
                    return "waited " + Engine.Wait() + " frames\n";
                case "key":
                    Input.Press(words[1]);
                    Engine.Frame();
                    return "";
                case "click":
                    // The lambda's parameter type selects the handler interface; only components
                    // on that object itself are called, not those on its parents or children.
                    return Pointer(words[1], (IPointerClickHandler h, PointerEventData e) => h.OnPointerClick(e));
                case "enter":
                    return Pointer(words[1], (IPointerEnterHandler h, PointerEventData e) => h.OnPointerEnter(e));
                case "exit":
                    return Pointer(words[1], (IPointerExitHandler h, PointerEventData e) => h.OnPointerExit(e));
                case "drag":
                    return Drag(words[1], words[2]);
                case "type":
                    // The text is everything after the path and the single space that follows it,
                    // inner spaces kept: "type Canvas/Login/Name my name" sets "my name". No frame
                    // runs afterwards.
                    Find(words[1]).GetComponent<TMP_InputField>().text = line.Trim().Substring(line.Trim().IndexOf(words[1]) + words[1].Length + 1);
                    return "";
                case "hex":
                    return Hex(int.Parse(words[1]), int.Parse(words[2]), words[3]);
                case "resize":
                    Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false);
                    Engine.Frame();
                    return "";
                case "screen":
                    return ScreenPrinter.Print();
                default:
                    return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception exception)
        {
            // Any exception becomes one error line and the session goes on. Examples are "click"
            // with no path, which indexes past the words array, or the ArgumentException from
            // Find.
            return "error: " + exception.Message + "\n";
        }
    }

    private static GameObject Find(string path)
    {
        GameObject found = ScreenPrinter.Find(path);
        // An object that exists but is hidden, by itself or through a parent, counts as not shown,
        // so commands reach only what the printout lists.
        if (found == null || !found.activeInHierarchy)
        {
            throw new ArgumentException("nothing shown at " + path);
        }
        return found;
    }

    private static string Pointer<T>(string path, Action<T, PointerEventData> call)
    {
        GameObject target = Find(path);
        // pointerDrag carries the target itself; Drag uses the same field for the dragged object.
        PointerEventData eventData = new PointerEventData(EventSystem.current) { pointerDrag = target };
        foreach (T handler in target.GetComponents<T>())
        {
            call(handler, eventData);
        }
        Engine.Frame();
        return "";
    }

    private static string Drag(string from, string to)
    {
        GameObject dragged = Find(from);
        GameObject target = Find(to);
        PointerEventData eventData = new PointerEventData(EventSystem.current) { pointerDrag = dragged };
        // Begin-drag on the source, drop on the target, then end-drag on the source, all in that
        // order before a single frame runs.
        foreach (IBeginDragHandler handler in dragged.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(eventData);
        }
        foreach (IDropHandler handler in target.GetComponents<IDropHandler>())
        {
            handler.OnDrop(eventData);
        }
        foreach (IEndDragHandler handler in dragged.GetComponents<IEndDragHandler>())
        {
            handler.OnEndDrag(eventData);
        }
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Puts the mouse over the hex on the screen; left clicks, right holds then releases, hold only holds.
    /// </summary>
    private static string Hex(int x, int z, string button)
    {
        // A missing grid and a missing tile both return the 'no hex' message without running a
        // frame.
        Hex hex = HexGrid.grid == null ? null : HexGrid.grid.GetTileAt(new Vector3Int(x, 0, z));
        if (hex == null)
        {
            return "no hex at " + x + " " + z + "\n";
        }
        Input.mousePosition = Camera.main.WorldToScreenPoint(hex.transform.position);
        EventSystem.current.pointerOverUI = false;
        // Only "left" uses button 0; "right", "hold" and any other word use button 1.
        int mouse = button == "left" ? 0 : 1;
        Input.SetMouse(mouse, true);
        Engine.Frame();
        // Left and right get a press frame and then a release frame, two frames in all; hold
        // leaves button 1 down for later commands.
        if (button != "hold")
        {
            Input.SetMouse(mouse, false);
            Engine.Frame();
        }
        return "";
    }
}
