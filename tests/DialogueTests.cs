// Tests: the scenario, dialogue lines, the backlog, auto and skip modes and the text-window buttons.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays the Lines scenario through Play and drives it with click and wait commands. It
/// then reads the shown name, text and images by object name.
/// </summary>
public class DialogueTests : SceneTest
{
    [Fact]
    public void ScenarioOfTheActiveSceneRunsFromItsFirstLine()
    {
        // The short wait lets the scenario set the room background before it is checked. The
        // speaker's name only shows after a click and further waiting.
        Play("Lines", "wait 0.1");
        Assert.Equal("room", ImageOf("room").sprite.name);
        Do("click", "wait 0.5");
        Assert.Equal("一郎", TextOf("NameText"));
    }

    [Fact]
    public void DialogueIsTypedOutAndAClickShowsItWhole()
    {
        Play("Lines", "wait 0.1", "click", "wait 0.1");
        Assert.Equal("一郎", TextOf("NameText"));
        // After 0.1 s only one character has been typed. After 0.3 s more, the typing has reached
        // the line break. A click then fills in the rest of the line within 0.05 s.
        Assert.Equal("あ", TextOf("MainText"));
        Do("wait 0.3");
        Assert.Equal("あいう\n", TextOf("MainText"));
        Do("click", "wait 0.05");
        Assert.Equal("あいう\nえお", TextOf("MainText"));
        Do("click", "wait 0.1");
        Assert.Equal("二郎", TextOf("NameText"));
    }

    [Fact]
    public void BacklogPadsWrapsAndComesToTheFront()
    {
        Play("Lines", "wait 0.1", "click", "wait 1", "click BackLogUI", "wait 0.1");
        Transform canvas = GameObject.Find("Canvas").transform;
        // The opened backlog is the last child of the canvas, so it is drawn above the rest.
        // Closing it moves it to index 0.
        Assert.Equal("BackLog", canvas.GetChild(canvas.childCount - 1).gameObject.name);
        // A click while the backlog is open does not advance the dialogue.
        Do("click", "wait 1");
        Assert.Equal("一郎", TextOf("NameText"));
        Do("click BackLogUI", "wait 0.1");
        Assert.Equal("BackLog", canvas.GetChild(0).gameObject.name);
        Do("click", "wait 0.1");
        Assert.Equal("二郎", TextOf("NameText"));
        // Names are padded with full-width spaces to six characters, then a colon follows. Text
        // wraps after sixteen characters, and the wrapped part is indented by seven spaces to line
        // up. Each entry ends with a blank line.
        Assert.Equal("一郎　　　　：あいうえお\n\n二郎　　　　：かきくけこさしすせそたちつてとな\n　　　　　　　にぬ\n\n", TextOf("BackLogText"));
    }

    [Fact]
    public void AutoModeGoesOnWithoutClicksAndStaysTinted()
    {
        Play("Lines", "wait 0.1", "click AutoUI", "click", "wait 3");
        Assert.Equal("二郎", TextOf("NameText"));
        // A red channel of 0.75 marks AutoUI as active for as long as auto mode runs.
        Assert.Equal(0.75f, ImageOf("AutoUI").color.r);
        Do("wait 7");
        Assert.Equal("三郎", TextOf("NameText"));
    }

    [Fact]
    public void SkipModePassesLinesAndDelaysAtOnce()
    {
        // Within 0.3 s, skip mode reaches the last speaker, the final text and the park
        // background.
        Play("Lines", "wait 0.1", "click SkipUI", "wait 0.3");
        Assert.Equal("三郎", TextOf("NameText"));
        Assert.Equal("おわり", TextOf("MainText"));
        Assert.Equal("park", ImageOf("park").sprite.name);
    }

    [Fact]
    public void ButtonUnderThePointerIsTintedAndItsClickDoesNotAdvance()
    {
        // Clicking BackLogUI twice opens and then closes the backlog. The pointer stays on the
        // button, so it stays tinted.
        Play("Lines", "wait 0.1", "click", "wait 1", "click BackLogUI", "click BackLogUI", "wait 0.1");
        Assert.Equal(0.75f, ImageOf("BackLogUI").color.r);
        Assert.Equal("一郎", TextOf("NameText"));
        Do("click", "wait 0.1");
        Assert.Equal(1f, ImageOf("BackLogUI").color.r);
        Assert.Equal("二郎", TextOf("NameText"));
    }

    [Fact]
    public void ScenarioStopsAfterItsLastLine()
    {
        // Skip is switched off again. The clicks after the last line must leave the final text and
        // log no line starting with "Error".
        Play("Lines", "wait 0.1", "click SkipUI", "wait 0.3", "click SkipUI", "click", "wait 0.1", "click", "wait 0.1");
        Assert.Equal("おわり", TextOf("MainText"));
        Assert.DoesNotContain(Log(), line => line.StartsWith("Error"));
    }

    [Fact]
    public void ScenarioWithCrlfLineEndingsPlaysTheSame()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenarios");
        // The copy is written next to Lines.txt, so Play can load it by the name LinesCrlf.
        File.WriteAllText(Path.Combine(folder, "LinesCrlf.txt"), File.ReadAllText(Path.Combine(folder, "Lines.txt")).Replace("\n", "\r\n"));
        Play("LinesCrlf", "wait 0.1", "click SkipUI", "wait 0.3");
        Assert.Equal("おわり", TextOf("MainText"));
        Assert.DoesNotContain(Log(), line => line.StartsWith("Error"));
    }
}
