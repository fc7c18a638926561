// Example program: does the engine's part for the scripts in src/. It builds the objects that the
// scripts look up, as a Unity scene would hold them, runs frames on the stand-in, turns clicks into
// the handler calls that a scene wires, and prints the Canvas as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the UI tree built under Canvas. Frames keeps the scene as static state, so building a
/// second NovelScene clears the objects of the first one.
/// </summary>
public class NovelScene
{
    /// <summary>
    /// The scene name Program uses when it gets no argument. Frames.NewScene makes it the name of
    /// the active scene.
    /// </summary>
    public const string ShippedScenario = "Chapter1";

    private readonly TextWriter output;
    /// <summary>
    /// The root that the show command prints. Objects outside it, such as the two managers, are
    /// never printed.
    /// </summary>
    private readonly GameObject canvas;
    //The object under the pointer, from one click until the next
    private GameObject pointerOn;

    //Builds the scene and runs its first frame
    public NovelScene(string sceneName, TextWriter output)
    {
        this.output = output;
        // Must come before any object is made. NewScene clears the roots, behaviours, coroutines
        // and Resources, so anything made earlier would drop out of the scene.
        Frames.NewScene(sceneName);
        // Each new GameObject runs Awake at once, through Frames.Add, so these managers wake
        // before the canvas exists. Their Start waits for the Run at the end, when the whole tree
        // is built. Press later looks this object up by the name TestJson.
        new GameObject("TestJson", typeof(SaveDataManager));
        new GameObject("ScenarioManager", typeof(NovelManager));
        canvas = Ui("Canvas", null);
        Ui("BackGround", canvas, typeof(Image));
        GameObject textParent = Ui("TextParent", canvas);
        Ui("MainText", textParent, typeof(Text));
        Ui("NameText", textParent, typeof(Text));
        GameObject buttons = Ui("Buttons", textParent);
        // Each button gets a TextUIBehavior, which Enter, Leave and Press call in place of real
        // pointer events.
        foreach (string name in new[] { "BackLogUI", "AutoUI", "SkipUI", "SaveUI", "LoadUI" })
        {
            Ui(name, buttons, typeof(Image), typeof(TextUIBehavior));
        }
        // Starts fully transparent. Fades change only this alpha, which the tests read.
        Ui("BlackOut", canvas, typeof(Image)).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        Ui("BackLogText", Ui("BackLog", canvas), typeof(Text));

        GameObject saveLoad = Ui("SaveLoad", canvas);
        Ui("Title", saveLoad);
        // Slot1 to Slot4. Children draw back to front, so each Frame sits behind its Thumbnail and
        // Label.
        for (int i = 1; i <= 4; i++)
        {
            GameObject slot = Ui("Slot" + i, saveLoad, typeof(Image), typeof(SaveSlotBehaviour));
            Ui("Frame", slot);
            Ui("Thumbnail", slot, typeof(Image));
            Ui("Label", slot, typeof(Text));
        }
        Ui("Close", saveLoad, typeof(Image), typeof(SaveLoadClose));
        GameObject confirm = Ui("SaveConfirm", saveLoad);
        Ui("Frame", confirm);
        Ui("Message", confirm, typeof(Text));
        // Yes, No, Back and Next carry no behaviour. Press recognises them by name alone and calls
        // SaveDataManager for them.
        Ui("Yes", confirm, typeof(Image));
        Ui("No", confirm, typeof(Image));
        Ui("Back", saveLoad, typeof(Image));
        Ui("Next", saveLoad, typeof(Image));
        Ui("Page", saveLoad, typeof(Text));

        // Resources.Add takes the prefab out of the tree, so Find and Show never see it. Only a
        // Load of this path returns it.
        Resources.Add("Prefabs/Character1", new GameObject("Character1", typeof(RectTransform), typeof(Image)));
        // The first frame, which runs the Start of every behaviour made above.
        Frames.Run();
    }

    /// <summary>
    /// RectTransform is always put first so that the GameObject gets a RectTransform as its
    /// transform. Parenting with worldPositionStays false keeps localPosition at zero. A null
    /// parent leaves the object as a root.
    /// </summary>
    private static GameObject Ui(string name, GameObject parent, params Type[] components)
    {
        List<Type> types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        GameObject gameObject = new GameObject(name, types.ToArray());
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform, false);
        }
        return gameObject;
    }

    //click, click NAME, wait [SECONDS] or show
    public void Command(string line)
    {
        // Runs of spaces collapse, so a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "click")
        {
            Click(words.Length > 1 ? words[1] : null);
        }
        else if (words[0] == "wait")
        {
            // The default is one second. Parsing with the invariant culture reads 0.5 the same
            // everywhere. A malformed number throws out of Command.
            float seconds = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f;
            // The frame count is seconds divided by 1/60, rounded. For example, wait 0.5 gives 30
            // frames, wait 0.55 gives 33, wait 0.01 gives round(0.6), which is 1, and zero or a
            // negative value gives none.
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Frames.Run();
            }
        }
        else if (words[0] == "show")
        {
            Show(canvas.transform, "");
        }
        else
        {
            output.WriteLine("unknown command: " + line);
        }
    }

    //A click on the text window, or on the active object of that name, in one frame
    private void Click(string name)
    {
        GameObject target = null;
        if (name != null)
        {
            // Finds only active objects, and the first match in tree order. A repeated name such
            // as Frame resolves to the first active one.
            target = GameObject.Find(name);
            if (target == null)
            {
                output.WriteLine("no active object named " + name);
                return;
            }
        }
        // Set before Run, so Input.GetMouseButtonDown(0) is true during that frame's Updates. The
        // click body runs after the Starts and before the Updates.
        Frames.PressMouseButton();
        Frames.Run(() =>
        {
            // A destroyed object compares equal to null, so Leave is skipped for it.
            if (pointerOn != null)
            {
                Leave(pointerOn);
            }
            // A plain click leaves pointerOn null, so the next click sends no Leave.
            pointerOn = target;
            if (target != null)
            {
                Enter(target);
                Press(target);
            }
        });
    }

    private static void Enter(GameObject target)
    {
        TextUIBehavior button = target.GetComponent<TextUIBehavior>();
        if (button != null)
        {
            button.PointerEnterBehavior();
        }
    }

    /// <summary>
    /// A TextUIBehavior is checked first, so an object with both components gets only the button
    /// call. Other objects get nothing on leave.
    /// </summary>
    private static void Leave(GameObject target)
    {
        TextUIBehavior button = target.GetComponent<TextUIBehavior>();
        SaveSlotBehaviour slot = target.GetComponent<SaveSlotBehaviour>();
        if (button != null)
        {
            button.PointerExitBehavior();
        }
        else if (slot != null)
        {
            slot.OffSaveFrag();
        }
    }

    /// <summary>
    /// The first component found decides, then the name. An object named Yes anywhere in the active
    /// tree triggers IsSave.
    /// </summary>
    private static void Press(GameObject target)
    {
        TextUIBehavior button = target.GetComponent<TextUIBehavior>();
        SaveSlotBehaviour slot = target.GetComponent<SaveSlotBehaviour>();
        SaveLoadClose close = target.GetComponent<SaveLoadClose>();
        SaveDataManager saveData = GameObject.Find("TestJson").GetComponent<SaveDataManager>();
        if (button != null)
        {
            button.PointerClickBehavior();
        }
        else if (slot != null)
        {
            slot.OnSaveFrag();
        }
        else if (close != null)
        {
            close.PointerOnClick();
        }
        else if (target.name == "Yes")
        {
            saveData.IsSave();
        }
        else if (target.name == "No")
        {
            saveData.NotSave();
        }
        else if (target.name == "Back")
        {
            saveData.BackPage();
        }
        else if (target.name == "Next")
        {
            saveData.NextPage();
        }
    }

    //One line an active object, back to front: its name, sprite and colour, place and text
    private void Show(Transform transform, string indent)
    {
        GameObject gameObject = transform.gameObject;
        // Stops at an inactive object, so its whole subtree is skipped.
        if (!gameObject.activeSelf)
        {
            return;
        }
        string line = indent + gameObject.name;
        Image image = gameObject.GetComponent<Image>();
        if (image != null)
        {
            Color c = image.color;
            // Each colour channel is printed with up to two decimals. For example, an alpha of 0.5
            // prints as 0.5 and 1 prints as 1.
            line += string.Format(CultureInfo.InvariantCulture, "  sprite: {0}  color: ({1:0.##}, {2:0.##}, {3:0.##}, {4:0.##})",
                image.sprite == null ? "none" : image.sprite.name, c.r, c.g, c.b, c.a);
        }
        // The place is printed only when x or y is nonzero, with one decimal.
        if (transform.localPosition.x != 0f || transform.localPosition.y != 0f)
        {
            line += string.Format(CultureInfo.InvariantCulture, "  at: ({0:0.#}, {1:0.#})", transform.localPosition.x, transform.localPosition.y);
        }
        Text text = gameObject.GetComponent<Text>();
        if (text != null)
        {
            // Trailing newlines are dropped, and inner lines are indented four spaces past the
            // object's name.
            line += "  text: " + text.text.TrimEnd('\n').Replace("\n", "\n" + indent + "    ");
        }
        output.WriteLine(line);
        for (int i = 0; i < transform.childCount; i++)
        {
            Show(transform.GetChild(i), indent + "  ");
        }
    }
}
