// Tests: the '#' commands, each by what it shows and, for the slot commands, what it logs when the
// slot is taken or empty.
using UnityEngine;
using Xunit;

/// <summary>
/// Each wait is rounded to frames of 1/60 s, so the times below are frame counts. For example, 0.5
/// is 30 frames and 0.55 is 33.
/// </summary>
public class CommandTests : SceneTest
{
    [Fact]
    public void SetBackWaitsItsDelayThenSetsTheBackground()
    {
        // The background is still unset after 30 frames and set after 42, so the delay falls
        // between the two.
        Play("Stage", "wait 0.5");
        Assert.Null(ImageOf("BackGround").sprite);
        Do("wait 0.2");
        Assert.Equal("room", ImageOf("room").sprite.name);
    }

    [Fact]
    public void SetCharaFillsAnEmptySlotOnly()
    {
        Play("Stage", "wait 1.5");
        // PlaceOf is nullable: null means the character is absent, otherwise its local position.
        // The second SetChara targets the taken slot, is refused and logs that message.
        Assert.Equal(new Vector3(10f, 20f, 0f), PlaceOf("haruka_normal"));
        Assert.Null(PlaceOf("yuki_normal"));
        Assert.Contains("IC既に存在するキャラ番号です", Log());
    }

    [Fact]
    public void RefCharaChangesTheSpriteOfAFilledSlot()
    {
        // The click advances the script, so the expression change replaces haruka_normal in place.
        // The log shows a refused change to an empty slot.
        Play("Stage", "wait 1.5", "click", "wait 0.5");
        Assert.Equal(new Vector3(10f, 20f, 0f), PlaceOf("haruka_smile"));
        Assert.Null(PlaceOf("haruka_normal"));
        Assert.Contains("CC存在しないキャラ番号です", Log());
    }

    [Fact]
    public void RemCharaRemovesTheCharacterOfASlot()
    {
        Play("Stage", "wait 1.5", "click", "wait 1", "click", "wait 0.1");
        Assert.Null(PlaceOf("haruka_smile"));
        Assert.Contains("DC存在しないキャラ番号です", Log());
    }

    [Fact]
    public void OutScreenAndInScreenFadeTheScreen()
    {
        Play("Stage", "wait 1.5", "click", "wait 1", "click", "wait 0.5", "click", "wait 0.5");
        // The ranges allow for frame rounding: about half dark midway, fully dark after a further
        // 33 frames, and clear again after 90 more.
        Assert.InRange(ImageOf("BlackOut").color.a, 0.3f, 0.7f);
        Do("wait 0.55");
        Assert.InRange(ImageOf("BlackOut").color.a, 0.95f, 1.05f);
        Do("wait 1.5");
        Assert.True(ImageOf("BlackOut").color.a <= 0f);
    }

    [Fact]
    public void SkipModeEndsAFadeAtOnce()
    {
        // The SkipUI click comes during the fade, and within 6 frames the alpha is exactly 0.
        Play("Stage", "wait 1.5", "click", "wait 1", "click", "wait 0.5", "click", "wait 1.2", "click SkipUI", "wait 0.1");
        Assert.Equal(0f, ImageOf("BlackOut").color.a);
    }

    [Fact]
    public void MovCharaMovesRightAndLeftToAnEmptySlot()
    {
        Play("Moves", "wait 0.2");
        // Checks only that the character has left x = 10 mid-move. It arrives at x = 160, with a
        // logged refusal for a missing character.
        Assert.InRange(PlaceOf("haruka_normal").Value.x, 11f, 319f);
        Do("wait 1.5");
        Assert.Equal(new Vector3(160f, 20f, 0f), PlaceOf("haruka_normal"));
        Assert.Contains("MCキャラが存在しません", Log());
    }

    [Fact]
    public void RunToPosRunsInFromTheSideToAnEmptySlot()
    {
        Play("Moves", "wait 1.5", "click", "wait 0.2");
        // Mid-run the character is still left of its slot at −310, so it comes in from the far
        // left.
        Assert.InRange(PlaceOf("yuki_normal").Value.x, -499f, -311f);
        Do("wait 1");
        Assert.Equal(new Vector3(-310f, 20f, 0f), PlaceOf("yuki_normal"));
        Assert.Contains("RP既に存在するキャラ番号です.", Log());
    }

    [Fact]
    public void SwayCharaSwaysSidewaysThenUpAndDown()
    {
        Play("Moves", "wait 1.5", "click", "wait 1", "click", "wait 0.1");
        // The first sway is sideways, since x differs. The second moves only y. Both end back at
        // the slot's place.
        Assert.NotEqual(-310f, PlaceOf("yuki_normal").Value.x);
        Do("wait 0.5");
        Assert.Equal(-310f, PlaceOf("yuki_normal").Value.x);
        Assert.NotEqual(20f, PlaceOf("yuki_normal").Value.y);
        Do("wait 1");
        Assert.Equal(new Vector3(-310f, 20f, 0f), PlaceOf("yuki_normal"));
    }

    [Fact]
    public void RunAwayRunsOffAndRemovesTheCharacter()
    {
        Play("Moves", "wait 1.5", "click", "wait 1", "click", "wait 1.5", "click", "wait 0.3");
        Assert.InRange(PlaceOf("haruka_normal").Value.x, 161f, 499f);
        Do("wait 2");
        // After the run-off the character is gone, and so is yuki_normal.
        Assert.Null(PlaceOf("haruka_normal"));
        Assert.Null(PlaceOf("yuki_normal"));
        Assert.Contains("RA存在しないキャラ番号です", Log());
    }
}
