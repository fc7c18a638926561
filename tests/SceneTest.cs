// Tests: each one builds the example's scene afresh, with its own save folder, and drives it with
// the example's commands; the stand-in holds one scene, so they run one at a time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    protected readonly string saveFolder = Directory.CreateTempSubdirectory().FullName;
    private NovelScene scene;

    //Builds the scene for that scenario, then runs the commands
    protected void Play(string scenario, params string[] commands)
    {
        Application.dataPath = saveFolder;
        Console.SetOut(output);
        scene = new NovelScene(scenario, output);
        Do(commands);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            scene.Command(command);
        }
    }

    //What the program printed and logged so far, one entry a line
    protected string[] Log()
    {
        return output.ToString().Split(Environment.NewLine);
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static Image ImageOf(string name)
    {
        return GameObject.Find(name).GetComponent<Image>();
    }

    //Where the character of that sprite stands, or null when there is none
    protected static Vector3? PlaceOf(string sprite)
    {
        GameObject character = GameObject.Find(sprite);
        if (character == null)
        {
            return null;
        }
        Assert.Equal(sprite, character.GetComponent<Image>().sprite.name);
        return character.transform.localPosition;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
    }
}
