/*
 * Drives a paged save/load screen of ten pages with four slots each, backed by JSON files in the
 * application's data folder. Awake builds the file paths. Start collects the slot, dialog and
 * page-button objects from the SaveLoad object's children. Every frame Update refreshes the four
 * visible slots from disk, caches the save-or-load mode from NovelManager and updates the page
 * buttons. A slot click reaches SaveOrLoad, which starts a coroutine that shows the confirm dialog
 * and waits for IsSave or NotSave to set a flag. It then saves through DoSave or hands the slot
 * index to NovelManager, and clears both flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveDataManager : MonoBehaviour
{
    private GameObject NovelManagerObject;                  //NovelManagerのオブジェクト
    private GameObject[] saveSlots;                         //配列数分のセーブスロットのオブジェクト
    private GameObject saveSlotParent;                      //セーブスロットの親オブジェクト
    private GameObject saveConfirm;                         //セーブ確認UI
    private GameObject[] nextBack;                          //次へ・前へボタンとページ表示のオブジェクト
    /// <summary>
    /// Index k maps to the file .savedataN.json with N = k + 1; for pages 1 to 10 the slot formula
    /// reaches only indices 1 to 40.
    /// </summary>
    private string[] filePath = new string[41];             //セーブファイルのPATH
    private float[] slotPositionX = new float[] { 120.0f, -120.0f };        //セーブスロットの位置X
    private float[] slotPositionY = new float[] { 100.0f, -100.0f };        //セーブスロットの位置Y
    private int childCount;                                 //セーブスロットの子オブジェクト数
    private bool yesSave;                                   //はいボタンがクリックされたかどうか
    private bool noSave;                                    //いいえボタンがクリックされたかどうか
    /// <summary>
    /// 1 means save mode and 2 load mode, as tested in SaveOrLoad.
    /// </summary>
    private int saveOrLoad;                                 //セーブなのかロードモードなのか
    /// <summary>
    /// NextPage and BackPage change it without bounds; ActiveButton hides the buttons that would
    /// leave the range 1 to 10.
    /// </summary>
    public int currentSavePage = 1;                         //現在のページ数

    void Awake()
    {
        // With i = 3, index 2 holds dataPath + "/.savedata3.json".
        for (int i = 1; i <= 41; i++)
            filePath[i - 1] = Application.dataPath + "/" + string.Format(".savedata{0}.json", i);
    }

    // Start is called before the first frame update
    void Start()
    {
        NovelManagerObject = GameObject.Find("ScenarioManager");

        //セーブスロットを管理するオブジェクトの取得
        saveSlotParent = GameObject.Find("SaveLoad");

        //配列分セーブスロットのオブジェクトを代入
        childCount = saveSlotParent.transform.childCount;
        // Sized to every child, but only entries 0 to 3 are read as slots by the rest of the
        // class.
        saveSlots = new GameObject[childCount];
        for(int i = 0; i <= childCount - 1; i++)
        {
            if(i == childCount - 1)//セーブ確認のオブジェクトを取得して終了
            {
                // SaveConfirm is found by name anywhere in the scene, not taken from the SaveLoad
                // children.
                saveConfirm = GameObject.Find("SaveConfirm");
                break;
            }
            // Entry i takes child i + 1, so child 0 is skipped and saveSlots[0] to [3] are
            // children 1 to 4.
            saveSlots[i] = saveSlotParent.transform.GetChild(i + 1).gameObject;
        }

        //次へ・前へボタンを設定
        nextBack = new GameObject[3];
        // Child 7 is the back button, 8 the next button and 9 the page label, as ActiveButton uses
        // them; SaveLoad needs at least ten children.
        nextBack[0] = saveSlotParent.transform.GetChild(7).gameObject;
        nextBack[1] = saveSlotParent.transform.GetChild(8).gameObject;
        nextBack[2] = saveSlotParent.transform.GetChild(9).gameObject;

        //セーブ確認UIを非表示
        saveConfirm.SetActive(false);
        //セーブフラグを初期化
        yesSave = false;
        noSave = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Reads the four visible slot files from disk every frame, so a new save shows on the next
        // frame.
        SaveSlotManagement();//セーブスロットの管理
        saveOrLoad = NovelManagerObject.GetComponent<NovelManager>().GetSaveLoadStatus();//セーブかロードのモード取得
        ActiveButton();//セーブスロットのページ数による表示の管理
    }


    //セーブ
    public void DoSave(int slotNum)
    {
        SaveDatas datas = new SaveDatas();
        // NovelManager fills the fresh SaveDatas through ref parameters before it is written.
        NovelManagerObject.GetComponent<NovelManager>().GetCurrentData(ref datas.currentSceneName, ref datas.currentTextLineNum, ref datas.charNum, ref datas.charName ,ref datas.currentBackName);
        // slotNum indexes filePath directly, so it must be 0 to 40; a failed write is only logged.
        SaveDataManagement.SaveJsonData(datas, filePath[slotNum]);
    }

    //ロード
    public SaveDatas DoLoad(int slotNum)
    {
        // Null means the file was missing, unreadable or empty, which callers treat as an empty
        // slot.
        return SaveDataManagement.LoadJsonData(filePath[slotNum]);
    }

    //セーブスロットのオブジェクトの管理
    private void SaveSlotManagement()
    {
        // Only element 0 (thumbnail Image) and element 1 (caption Text) are used.
        GameObject[] saveSlotObject = new GameObject[3];

        //セーブスロット分ループ
        for (int i = 0; i < 4; i++)
        {
            // Slot index is i + page * 4 - 3: on page 3, i = 2 gives 2 + 12 - 3 = 11, so that page
            // covers indices 9 to 12.
            SaveDatas data = SaveDataManagement.LoadJsonData(filePath[i + currentSavePage * 4 - 3]);//セーブデータをロード
            if(data != null)//セーブデータがあるとき
            {
                // Each slot needs an Image at child 1 and a Text at child 2; the object is renamed
                // to the index it now shows.
                saveSlots[i].gameObject.name = "Slot" + (i + currentSavePage * 4 - 3).ToString();
                saveSlotObject[0] = saveSlots[i].transform.GetChild(1).gameObject;//サムネイルを取得
                // The thumbnail is the saved background sprite, loaded from Resources/BackGrounds
                // by name.
                saveSlotObject[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("BackGrounds/" + data.currentBackName);
                saveSlotObject[1] = saveSlots[i].transform.GetChild(2).gameObject;
                saveSlotObject[1].GetComponent<Text>().text = "セーブデータ" + (i + currentSavePage * 4 - 3).ToString();
            }
            else//セーブデータがないとき
            {
                saveSlots[i].gameObject.name = "Slot" + (i + currentSavePage * 4 - 3).ToString();
                saveSlotObject[0] = saveSlots[i].transform.GetChild(1).gameObject;
                // The placeholder depends on position within the page (page1 to page4), not on the
                // page number.
                saveSlotObject[0].GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("thumbnail/page{0}", i + 1));
                saveSlotObject[1] = saveSlots[i].transform.GetChild(2).gameObject;
                saveSlotObject[1].GetComponent<Text>().text = "空きセーブデータ" + (i + currentSavePage * 4 - 3).ToString();
            }
        }
    }

    //セーブ
    private IEnumerator SaveToSaveSlot()
    {
        // Every visible slot whose SaveSlotBehaviour reports a click gets its own dialog, handled
        // one after another.
        for (int i = 0; i < 4; i++)
        {
            if(saveSlots[i].GetComponent<SaveSlotBehaviour>().IsGetClick())//セーブスロットがクリックされたか
            {
                // An existing file only changes the prompt; both branches wait and save the same
                // way.
                if(SaveDataManagement.LoadJsonData(filePath[i + currentSavePage * 4 - 3]) != null)//既にセーブデータがあるか
                {
                    saveConfirm.transform.GetChild(1).gameObject.GetComponent<Text>().text = "そのスロットには既に\nデータが存在します\n上書きしますか？";
                    saveConfirm.SetActive(true);                                                                //セーブ確認UIを表示
                    // Yields one frame at a time until a dialog button calls IsSave or NotSave.
                    while (!yesSave && !noSave) { yield return null; }//yesSaveとnoSaveが押されるまで保留
                    if (yesSave)                                                                                //yesSaveがクリックされたらセーブ、セーブ確認UIを非表示
                    {
                        // Uses the same index as the display formula, so the save lands in the
                        // slot the user sees.
                        DoSave(i + (currentSavePage * 4 - 3));
                        saveConfirm.SetActive(false);
                    }
                    else if (noSave)                                                                            //noSaveがクリックされたらセーブ確認UIを非表示
                    {
                        saveConfirm.SetActive(false);
                    }
                    // Clearing both flags makes the next prompt wait again instead of passing at
                    // once.
                    yesSave = noSave = false;
                    yield return null;
                }
                else//新規の場合
                {
                    saveConfirm.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\n\nセーブしますか？";
                    saveConfirm.SetActive(true);                                                                //セーブ確認UIを表示
                    while (!yesSave && !noSave) { yield return null; }//yesSaveとnoSaveが押されるまで保留
                    if (yesSave)                                                                                //yesSaveがクリックされたらセーブ、セーブ確認UIを非表示
                    {
                        DoSave(i + (currentSavePage * 4 - 3));
                        saveConfirm.SetActive(false);
                    }
                    else if (noSave)                                                                            //noSaveがクリックされたらセーブ確認UIを非表示
                    {
                        saveConfirm.SetActive(false);
                    }
                    yesSave = noSave = false;
                    yield return null;
                }
            }
        }
    }

    //ロード
    private IEnumerator LoadFromSaveSlot()
    {
        for (int i = 0; i < 4; i++)
        {
            if (saveSlots[i].GetComponent<SaveSlotBehaviour>().IsGetClick())//セーブスロットがクリックされたか
            {
                // With no data the dialog only reports it, and either answer just closes it.
                if (SaveDataManagement.LoadJsonData(filePath[i + currentSavePage * 4 - 3]) != null)//ロードできる時
                {
                    saveConfirm.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\n\nロードしますか？";
                    saveConfirm.SetActive(true);                                                                //セーブ確認UIを表示
                    while (!yesSave && !noSave) { yield return null; }//yesSaveとnoSaveが押されるまで保留
                    if (yesSave)                                                                                //yesSaveがクリックされたらセーブ確認UIを非表示、ロード
                    {
                        saveConfirm.SetActive(false);
                        // NovelManager receives the slot index, not the file path.
                        NovelManagerObject.GetComponent<NovelManager>().LoadCoroutine(i + currentSavePage * 4 - 3);
                    }
                    else if (noSave)                                                                            //noSaveがクリックされたらセーブ確認UIを非表示
                    {
                        saveConfirm.SetActive(false);
                    }
                    yesSave = noSave = false;
                    yield return null;
                }
                else//ロードできないとき
                {
                    saveConfirm.transform.GetChild(1).gameObject.GetComponent<Text>().text = "\n\nセーブデータが存在しません";
                    saveConfirm.SetActive(true);                                                                //セーブ確認UIを表示
                    while (!yesSave && !noSave) { yield return null; }//yesSaveとnoSaveが押されるまで保留
                    if (yesSave)                                                                                //yesSaveがクリックされたらセーブ確認UIを非表示
                    {
                        saveConfirm.SetActive(false);
                    }
                    else if (noSave)                                                                            //noSaveがクリックされたらセーブ確認UIを非表示
                    {
                        saveConfirm.SetActive(false);
                    }
                    yesSave = noSave = false;
                    yield return null;
                }
            }
        }
    }

    //セーブとロードの管理
    public void SaveOrLoad()
    {
        // Any mode other than 1 or 2 starts nothing.
        if (saveOrLoad == 1)//セーブのとき
        {
            // Started by name, so the string must match the coroutine method's name.
            StartCoroutine("SaveToSaveSlot");
        }
        else if (saveOrLoad == 2)//ロードのとき
        {
            StartCoroutine("LoadFromSaveSlot");
        }
    }

    //セーブをする
    public void IsSave()
    {
        yesSave = true;
    }

    //セーブしない
    public void NotSave()
    {
        noSave = true;
    }

    //ページ数を進める
    public void NextPage()
    {
        currentSavePage++;
    }

    //ページ数を戻す
    public void BackPage()
    {
        currentSavePage--;
    }

    //ページ数による、次へと前へボタンの管理
    private void ActiveButton()
    {
        // At page 10 only the next button is hidden; the back button keeps its current active
        // state.
        if (currentSavePage == 10)//ページ数が最大のとき次へボタンを非表示
        {
            nextBack[1].SetActive(false);
        }
        else if(currentSavePage == 1)//ページ数が最低のとき前へボタンを非表示
        {
            nextBack[0].SetActive(false);
        }
        else//ボタンを表示
        {
            nextBack[0].SetActive(true);
            nextBack[1].SetActive(true);
        }

        // Page 4 shows as "4/ 10".
        nextBack[2].GetComponent<Text>().text = currentSavePage.ToString() + "/ 10";
    }
}
