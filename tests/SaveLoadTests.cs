// Tests: the save/load screen: saving, loading, pages and the Close button, read from the screen
// and from the save files.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test plays a scenario, works the save/load screen by clicks, and then checks the screen
/// objects and the JSON files in the test's own save folder.
/// </summary>
public class SaveLoadTests : SceneTest
{
    //The file of slot N, as SaveDataManager names it
    private SaveDatas SaveFile(int slot)
    {
        // The number in the file name is one above the argument, so SaveFile(2) reads
        // ".savedata3.json".
        string path = Path.Combine(saveFolder, ".savedata" + (slot + 1) + ".json");
        // Returning null for a missing file lets tests assert that a slot was never written.
        return File.Exists(path) ? JsonUtility.FromJson<SaveDatas>(File.ReadAllText(path)) : null;
    }

    [Fact]
    public void SaveAsksThenWritesTheSlot()
    {
        Play("Stage", "wait 1.5", "click", "wait 1", "click SaveUI", "wait 0.1", "click Slot2");
        // An empty slot asks before saving, and answering No writes nothing.
        Assert.Equal("\n\nセーブしますか？", TextOf("Message"));
        Do("click No", "wait 0.1");
        Assert.Null(SaveFile(2));
        Do("click Slot2", "click Yes", "wait 0.1");
        SaveDatas saved = SaveFile(2);
        Assert.Equal("Stage", saved.currentSceneName);
        Assert.Equal(6, saved.currentTextLineNum);
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, saved.charNum);
        Assert.Equal("haruka_smile", saved.charName[2]);
        Assert.Equal("room", saved.currentBackName);
        // The slot button's third child shows its label and the second child shows a thumbnail of
        // the saved background.
        Assert.Equal("セーブデータ2", GameObject.Find("Slot2").transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("room", GameObject.Find("Slot2").transform.GetChild(1).GetComponent<Image>().sprite.name);

        Do("click Close", "wait 0.5", "click SaveUI", "wait 0.1", "click Slot2");
        Assert.Equal("そのスロットには既に\nデータが存在します\n上書きしますか？", TextOf("Message"));
        Do("click No", "wait 0.1");
        Assert.Equal(6, SaveFile(2).currentTextLineNum);
        Do("click Slot2", "click Yes", "wait 0.1");
        Assert.Equal(9, SaveFile(2).currentTextLineNum);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, SaveFile(2).charNum);
    }

    [Fact]
    public void LoadRestoresTheChosenSlotAndGoesOnFromThere()
    {
        Play("Stage", "wait 1.5", "click", "wait 1", "click SaveUI", "wait 0.1", "click Slot3", "click Yes", "wait 0.1",
            "click Close", "wait 0.5", "click LoadUI", "wait 0.1", "click Slot4");
        // Loading from an empty slot only shows this message.
        Assert.Equal("\n\nセーブデータが存在しません", TextOf("Message"));
        Do("click No", "wait 0.1", "click Slot3", "click Yes", "wait 1");
        Assert.Null(GameObject.Find("SaveLoad"));
        // One second after loading, the screen is closed but the character is not placed yet.
        // Eight seconds later the background, the position (10, 20, 0) and a fully clear BlackOut
        // are restored.
        Assert.Null(PlaceOf("haruka_smile"));
        Do("wait 8");
        Assert.Equal("room", ImageOf("room").sprite.name);
        Assert.Equal(new Vector3(10f, 20f, 0f), PlaceOf("haruka_smile"));
        Assert.True(ImageOf("BlackOut").color.a <= 0f);
        Do("click", "wait 0.1");
        Assert.Equal("二郎", TextOf("NameText"));
    }

    [Fact]
    public void LoadInTheAutoPauseOfALineStillTakesClicks()
    {
        Play("Lines", "wait 0.1", "click SaveUI", "wait 0.1", "click Slot1", "click Yes", "wait 0.1", "click Close", "wait 1",
            "click AutoUI", "click LoadUI", "wait 0.1", "click AutoUI", "click Slot1", "click Yes", "wait 15");
        // After loading while in auto mode, 15 s of waiting leaves the name at 二郎, and a click
        // still advances it.
        Assert.Equal("二郎", TextOf("NameText"));
        Do("click", "wait 0.1");
        Assert.Equal("一郎", TextOf("NameText"));
    }

    [Fact]
    public void PagesStepFromOneToTenAndHideTheButtonAtAnEnd()
    {
        Play("Stage", "click SaveUI", "wait 0.1");
        Assert.Null(GameObject.Find("Back"));
        // Page 1 has no Back button and its label reads "1/ 10".
        Assert.Equal("1/ 10", TextOf("Page"));
        for (int page = 2; page <= 10; page++)
        {
            Do("click Next", "wait 0.1");
            Assert.Equal(page + "/ 10", TextOf("Page"));
            // Page N shows Slot 4N; for example, page 10 shows Slot40.
            Assert.NotNull(GameObject.Find("Slot" + (page * 4)));
        }
        // Next is hidden on page 10, and going back to page 9 brings both buttons back.
        Assert.Null(GameObject.Find("Next"));
        Do("click Back", "wait 0.1");
        Assert.Equal("9/ 10", TextOf("Page"));
        Assert.NotNull(GameObject.Find("Next"));
        Assert.NotNull(GameObject.Find("Back"));
    }

    [Fact]
    public void SaveOnALaterPageWritesThatPagesSlot()
    {
        Play("Stage", "wait 1.5", "click SaveUI", "wait 0.1", "click Next", "wait 0.1", "click Slot5", "click Yes", "wait 0.1");
        Assert.NotNull(SaveFile(5));
        // Saving to Slot5 on page 2 writes only that slot's file.
        Assert.Null(SaveFile(1));
        Assert.Equal("セーブデータ5", GameObject.Find("Slot5").transform.GetChild(2).GetComponent<Text>().text);
    }

    [Fact]
    public void CloseHidesTheScreenAndClearsBothModes()
    {
        // Both the save and load modes are switched on before Close, so both flags must be
        // cleared.
        Play("Stage", "click SaveUI", "click LoadUI", "wait 0.1", "click Close", "wait 0.1");
        Assert.Null(GameObject.Find("SaveLoad"));
        Assert.False(GameObject.Find("SaveUI").GetComponent<TextUIBehavior>().IsGetSaveMode());
        Assert.False(GameObject.Find("LoadUI").GetComponent<TextUIBehavior>().IsGetLoadMode());
    }
}
