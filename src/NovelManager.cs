/*
 * Runs a visual-novel scene from a text script loaded from Resources under the active scene's
 * name. The script's lines become a list with comment and empty lines dropped, and one coroutine
 * walks that list. Lines starting with '#' run staging commands (background, character show, swap,
 * remove, move, exit, entry, sway, fades), and other lines are typed out as dialogue split at a
 * full-width colon into name and body. Update reads hover, backlog, auto, skip, save and load
 * flags from the text UI buttons each frame, and the script loop checks them before advancing.
 * Commands get their arguments through shared fields that the loop sets just before calling them,
 * and loading stops every coroutine, rebuilds the scene from a save slot and restarts the loop at
 * the saved line.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//ノベルゲームの中核を担うスクリプト。このゲーム展開の殆どはここでスクリプトを書くことで行われる
public class NovelManager : MonoBehaviour
{
    //txt型変数
    private TextAsset textAsset;

    //テキストファイルの各行を配列に格納する。novelTextは選択肢文　commandTextはコマンド部分等に使用
    private string[] novelText;
    /// <summary>
    /// Result of splitting a command line after its '#' is removed: [0] is the command name and the
    /// rest are arguments. The command coroutines read these indices directly instead of taking
    /// parameters.
    /// </summary>
    private string[] commandText;
    //シナリオ読み込み時に使用する一時保存
    private string tmp;

    //シナリオのリスト格納
    private List<string> scenarioList = new List<string>();

    //シナリオ要素数数え
    private int listLength;

    //シナリオファイルのファイル名取得用
    private string currentSceneName;

    //UIを格納するGameObject
    private GameObject mainTextObject;
    private GameObject nameTextObject;
    private GameObject textParent;
    private GameObject backGroundObject;
    private GameObject canvas;
    /// <summary>
    /// Full-screen image whose alpha the fade coroutines drive: alpha 1 covers the scene and alpha
    /// 0 reveals it.
    /// </summary>
    private GameObject BlackOut;
    private GameObject backLogParent;
    private GameObject backLogTextObj;
    /// <summary>
    /// Five character slots that share their index with charImagePositionX. A null or destroyed
    /// entry means the slot is empty, and every show, move and remove command checks this before
    /// acting.
    /// </summary>
    private GameObject[] characters;
    /// <summary>
    /// Found while still active in Start and then hidden. GetSaveLoadMode shows it again and
    /// SaveLoadDisplayActiveFalse hides it.
    /// </summary>
    private GameObject saveLoadDisplay;


    //Path各種
    private string backGroundPath = "BackGrounds/";
    /// <summary>
    /// Relative to a Resources folder. The script supplies the file name after this prefix, for
    /// example "BackGrounds/" plus the first argument of SetBack.
    /// </summary>
    private string charactersPath = "Characters/";
    /// <summary>
    /// The "Character1" prefab under this folder is the template for every character image. Only
    /// its Image sprite and name are changed afterwards.
    /// </summary>
    private string prefabPath = "Prefabs/";


    //キャラ描写位置調整用
    private float charImagePositionY = 20f;
    //From the left to the right is 5 - 1
    private float[] charImagePositionX = { 320f, 160f, 10f, -140f, -310f };
    //キャラクター移動を処理する関数に使用　それ以外は使わない
    private int currentPos;
    /// <summary>
    /// Destination slot for MovChara, while currentPos holds the source slot.
    /// </summary>
    private int toMovePos;

    //キャラクター移動速度
    private float charMoveSpeed = 5f;

    //文字列再生中はクリック禁止の為のbool型変数
    private bool isStringLine;

    //文字ずつ表示する際に用いる。文字と文字が出現する間隔
    private int displaySpeedCount;

    //一度に再生する文字数　任意のタイミングで再生し終えるが、一文が再生できる数はこれで指定する。全角文字基準
    public int displayStringSpeed = 5;

    //getter型で取得する場合用
    private GameObject UIParent;
    /// <summary>
    /// Children of TextParent's third child, read by index: [0] backlog and hover, [1] auto, [2]
    /// skip, [3] save, [4] load. OnPointerUI reads all five, so that parent needs at least five
    /// children, each with a TextUIBehavior.
    /// </summary>
    private GameObject[] UIs;
    private bool isOnScreenBackLog;
    /// <summary>
    /// Refreshed every frame so that a click on one of the UI buttons does not also advance the
    /// script.
    /// </summary>
    private bool isPointerOnUI;
    //オートモードを示すbool
    private bool isAutoMode;
    //スキップモードを示すbool
    private bool isSkipMode;

    //再生秒数を制御する定数
    private float waitTime = 0.03f;

    //画面フェードアウト/インの速度調整用
    private float alphaParameter = 0.1f;

    //コマンドを発動する際に待機させる時間の倍数(例：waitTime * waitTimeTimes = 経過時間)
    private int waitTimeTimes = 1;

    //次の行にいく契機を判定する
    private int currentTextLine;


    //バックログ描写用に確保する文字配列
    private int backLogMax = 16;
    /// <summary>
    /// Names are padded with full-width spaces to this width in the backlog. For example, a
    /// 2-character name gets 4 padding spaces so the colons line up.
    /// </summary>
    private int backLogNameMax = 6;

    #region SaveLoad
    //データセーブ用のやつ。ゲームオブジェクトをインスペクター上から取得したい
    private GameObject saveDataObject;

    //ロード用
    //キャラクター実在の判定用とその識別名。ロードしたときに同じキャラを番号指定で参照できるように。
    private int[] loadExistChara = new int[5];
    /// <summary>
    /// Parallel to loadExistChara, where 1 marks an occupied slot. The name is used both as the
    /// sprite resource name and as the object name.
    /// </summary>
    private string[] loadCharaName = new string[5];
    //背景名とテキスト行取得用
    private string loadBackName;
    private int loadTextLine;
    //インスタンス情報取得用の変数
    private SaveDatas sd;

    //0:何もしてない　１：セーブしてる　２：ロードしてる
    private int saveOrLoadStatus;

    /// <summary>
    /// Copied from the save and load buttons each frame. While either is set, clicks do not advance
    /// dialogue and auto or skip mode does not move on.
    /// </summary>
    private bool isSaveMode;
    private bool isLoadMode;

    //ロードするセーブスロットの番号
    private int loadSlotNum;
    #endregion

    #region StartFunction
    /// <summary>
    /// Every object is looked up by name, so Canvas, BackGround, BlackOut, BackLog, BackLogText,
    /// TextParent, MainText, NameText, TestJson and SaveLoad must all be active in the scene when
    /// it starts.
    /// </summary>
    void Start()
    {
        canvas = GameObject.Find("Canvas");
        backGroundObject = GameObject.Find("BackGround");
        BlackOut = GameObject.Find("BlackOut");
        backLogParent = GameObject.Find("BackLog");
        backLogTextObj = GameObject.Find("BackLogText");
        textParent = GameObject.Find("TextParent");
        mainTextObject = GameObject.Find("MainText");
        nameTextObject = GameObject.Find("NameText");


        // The third child of TextParent is the parent of the mode and menu buttons.
        UIParent = textParent.transform.GetChild(2).gameObject;
        UIs = new GameObject[UIParent.transform.childCount];
        for (int i = 0; i < UIParent.transform.childCount; i++)
        {
            UIs[i] = UIParent.transform.GetChild(i).gameObject;
        }

        // GetSaveData later asks this object's SaveDataManager for slot data.
        saveDataObject = GameObject.Find("TestJson");
        saveLoadDisplay = GameObject.Find("SaveLoad");
        // Hidden only after the lookup, because GameObject.Find does not return inactive objects.
        saveLoadDisplay.SetActive(false);

        // Must run before the loop starts, because the loop's condition and indexing read
        // scenarioList.
        ToListString();
        characters = new GameObject[5];

        currentTextLine = 0;

        // Starting the loop by name lets the load path stop it and start a fresh loop the same
        // way.
        StartCoroutine("OnClickToNextString");
    }
    #endregion

    #region UpdateFunction
    /// <summary>
    /// The flag updates below run before the script coroutine resumes in the same frame, so the
    /// loop always sees this frame's UI state.
    /// </summary>
    void Update()
    {
        // Pushing the background to the first sibling every frame keeps it behind all characters.
        // Characters are also placed as first sibling when created, before this runs again.
        SortOrderCharImage(backGroundObject);
        OnScreenBackLog();
        OnPointerUI();
        SwitchGameMode();
        GetSaveLoadMode();
    }
    #endregion

    #region OnClickStringFunction
    /// <summary>
    /// Runs until the last script line has been handled. The text on screen stays after the loop
    /// ends.
    /// </summary>
    private IEnumerator OnClickToNextString()//表示されたテキストをクリックすると経過する処理を記述(一番肝心な部分)
    {
        while (currentTextLine < scenarioList.Count)//クリックする度に経過
        {

            // Each pass handles one scenario line; lines starting with '/' and empty lines were
            // already removed by ToListString, so tmp[0] is safe unless a line holds only
            // whitespace. The loop ends after the last line, which stays on screen.
            tmp = scenarioList[currentTextLine];
            // Commands that use yield return hold the loop until their animation or delay
            // finishes. RemChara acts at once and the loop moves to the next line in the same
            // pass.
            if (tmp[0] == '#')//"#"で囲んだコマンド文の場合は独自のコマンド文を読み込み展開する
            {
                tmp = tmp.Remove(0, 1);

                //commandText[0]に先頭単語、[1]以降に引数を格納していく
                commandText = tmp.Split(' ');

                //[1]先頭文字列によってコマンド識別。受け取った先頭の単語が何の準備文なのかを識別する
                switch (commandText[0])
                {
                    // Layout is "#SetBack name wait". For example, "#SetBack room 10" waits 0.03 ×
                    // 10 = 0.3 s and then shows BackGrounds/room.
                    case "SetBack":
                        waitTimeTimes = int.Parse(commandText[2]);
                        yield return ChangeBackGround();
                        break;
                    // Layout is [1] sprite name, [2] slot 0–4, [3] delay multiplier. Slot 0 is
                    // drawn at x 320 and slot 4 at x −310.
                    case "SetChara":
                        currentPos = int.Parse(commandText[2]);
                        waitTimeTimes = int.Parse(commandText[3]);
                        yield return InstantCharacters();
                        break;
                    // Uses the same layout as SetChara, but swaps the sprite of a character that
                    // is already on screen.
                    case "RefChara":
                        currentPos = int.Parse(commandText[2]);
                        waitTimeTimes = int.Parse(commandText[3]);
                        yield return ChangeCharacters();
                        break;
                    // Layout is [1] slot. No delay, and no frame passes before the next line is
                    // read.
                    case "RemChara":
                        DestroyCharacters(int.Parse(commandText[1]));
                        break;
                    // Layout is [1] source slot, [2] destination slot, [3] speed, [4] delay
                    // multiplier.
                    case "MovChara":
                        currentPos = int.Parse(commandText[1]);
                        toMovePos = int.Parse(commandText[2]);
                        charMoveSpeed = float.Parse(commandText[3]);
                        waitTimeTimes = int.Parse(commandText[4]);
                        yield return MoveCharacters();
                        break;
                    // Layout is [1] "R" or "L" for the exit side, [2] slot, [3] speed, [4] delay
                    // multiplier.
                    case "RunAway":
                        currentPos = int.Parse(commandText[2]);
                        charMoveSpeed = float.Parse(commandText[3]);
                        waitTimeTimes = int.Parse(commandText[4]);
                        yield return RunAwayCharacters();
                        break;
                    // Layout is [1] "R" or "L" for the entry side, [2] sprite name, [3] slot, [4]
                    // speed, [5] delay multiplier.
                    case "RunToPos":
                        currentPos = int.Parse(commandText[3]);
                        charMoveSpeed = float.Parse(commandText[4]);
                        waitTimeTimes = int.Parse(commandText[5]);
                        yield return RunToPositionCharacters();
                        break;
                    // Layout is [1] fade rate, [2] delay multiplier. The fade takes about 10 /
                    // rate seconds.
                    case "OutScreen":
                        alphaParameter = float.Parse(commandText[1]);
                        waitTimeTimes = int.Parse(commandText[2]);
                        yield return ScreenBlackOut();
                        break;
                    case "InScreen":
                        alphaParameter = float.Parse(commandText[1]);
                        waitTimeTimes = int.Parse(commandText[2]);
                        yield return ScreenFadeIn();
                        break;
                    // Layout is [1] "H" or "V" for the axis, [2] slot, [3] speed, [4] delay
                    // multiplier. The switch has no default, so an unknown command name does
                    // nothing and the loop just moves to the next line.
                    case "SwayChara":
                        currentPos = int.Parse(commandText[2]);
                        charMoveSpeed = float.Parse(commandText[3]);
                        waitTimeTimes = int.Parse(commandText[4]);
                        yield return SwayCharacters();
                        break;
                }

            } else
            {
                // Waits for a left click that is not over a UI button, and only while the backlog
                // is closed, no line is still typing and the save and load screens are shut.
                while (true)
                {
                    if (Input.GetMouseButtonDown(0) && !isPointerOnUI && !isOnScreenBackLog && !isStringLine && !isSaveMode && !isLoadMode)
                    {
                        break;
                    }
                    // The yield comes before the auto/skip check, so even in those modes each
                    // dialogue line waits at least one frame; they too wait while the backlog or the
                    // save or load screen is up.
                    yield return null;
                    if ((isAutoMode || isSkipMode) && !isOnScreenBackLog && !isSaveMode && !isLoadMode)
                    {
                        break;
                    }
                }

                // In auto mode, the next line must not start until the previous one has finished
                // typing and its 30-frame hold has ended, because both keep isStringLine true.
                if(isAutoMode)
                {
                    while (isStringLine)
                    {
                        yield return null;
                    }
                }

                // Typing runs as its own coroutine and is not yielded, so the loop goes on to the
                // next line while it types. The backlog receives the whole line at once.
                StartCoroutine("MainStringDisplay");
                DisplayBackLog();
            }

            // Both commands and dialogue advance the index, so the counter always points at the
            // next script line to run.
            currentTextLine++;

            yield return null;
        }
    }
    #endregion

    #region SceneSetFunction
    /// <summary>
    /// Waits waitTime × waitTimeTimes seconds, or a single frame in skip mode, and then loads the
    /// background sprite named by commandText[1].
    /// </summary>
    private IEnumerator ChangeBackGround()//背景変更
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        } else
        {
            yield return null;
        }
        string s = (backGroundPath + commandText[1]);
        backGroundObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
        // GetCurrentData saves the background by this object name, and load restores it with the
        // name as a resource path. The two must therefore match.
        backGroundObject.gameObject.name = commandText[1];
        yield return null;
    }

    /// <summary>
    /// Creates a new character in the slot currentPos. The delay before it appears works the same
    /// way as in ChangeBackGround.
    /// </summary>
    private IEnumerator InstantCharacters()//キャラクター表示(立ち絵:character)
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }

        // A slot that is already filled is left unchanged and only a log line is written.
        if (characters[currentPos] == null)//配列のcurrentPos番目の要素がnullの場合は格納されている要素を出力
        {
            string s = charactersPath + commandText[1];
            GameObject basePrefab = (GameObject)Resources.Load(prefabPath + "Character1");
            // SetParent with worldPositionStays false keeps the given vector as the local position
            // under the canvas. For example, slot 1 places the character at local (160, 20).
            characters[currentPos] = Instantiate(basePrefab, new Vector3(charImagePositionX[currentPos], charImagePositionY, 0f), Quaternion.identity);
            // The object name doubles as the sprite name. MoveCharacters copies it and
            // GetCurrentData saves it.
            characters[currentPos].gameObject.name = commandText[1];
            characters[currentPos].transform.SetParent(canvas.transform, false);
            characters[currentPos].GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
            SortOrderCharImage(characters[currentPos]);
            yield return null;
        }
        else
        {
            Debug.Log("IC既に存在するキャラ番号です");
        }
    }

    /// <summary>
    /// The starting x position is passed as 500 or -500 to start off-screen. The sprite name comes
    /// from commandText[2], not [1].
    /// </summary>
    private void InstantCharactersNotCoroutine(int positionX)//キャラ画像を生成するだけ
    {
        string s = charactersPath + commandText[2];
        GameObject basePrefab = (GameObject)Resources.Load(prefabPath + "Character1");
        // The caller must set currentPos first. The character starts at the given x instead of its
        // slot's x, and RunToPositionCharacters then slides it into place.
        characters[currentPos] = Instantiate(basePrefab, new Vector3(positionX, charImagePositionY, 0f), Quaternion.identity);
        characters[currentPos].gameObject.name = commandText[2];
        characters[currentPos].transform.SetParent(canvas.transform, false);
        characters[currentPos].GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
        SortOrderCharImage(characters[currentPos]);
    }

    /// <summary>
    /// Replaces only the sprite and name of an existing character, so its position and draw order
    /// stay the same.
    /// </summary>
    private IEnumerator ChangeCharacters()//キャラクター差分変更
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        } else
        {
            yield return null;
        }

        string s = charactersPath + commandText[1];
        // Unity's boolean check on an object is false for null and also for an object that has
        // been destroyed.
        if (characters[currentPos])
        {
            characters[currentPos].GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
            characters[currentPos].gameObject.name = commandText[1];

        }
        else
        {
            Debug.Log("CC存在しないキャラ番号です");
        }
        yield return null;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame and the array keeps the reference. Unity's null
    /// checks treat the slot as empty from then on.
    /// </summary>
    private void DestroyCharacters(int position)//キャラクター消去　（仲間から離脱させる、退場させるなどの処理に使うと面白いかもですね）
    {
        if (characters[position] != null)
        {
            Destroy(characters[position].gameObject);
        }
        else
        {
            Debug.Log("DC存在しないキャラ番号です");
        }
    }

    /// <summary>
    /// Slides the source character's image toward the destination x, then clones it into the
    /// destination slot and destroys the original.
    /// </summary>
    private IEnumerator MoveCharacters()//キャラクターの位置を left , center , rightの三種類で入れ替える簡易に機能
    {     //positionの引数で指定したキャラクターを toNewPosの場所へ移動させる
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }
        // Needs an occupied source slot and an empty destination slot. Otherwise it only logs a
        // message.
        if (characters[currentPos] && characters[toMovePos] == null)
        {//引数で渡された値に存在しないキャラがいないか末尾section直下の else式で判定する

            //キャラクターを配列で格納しいるため、オブジェクトを実際にアプリケーションシーン上に表示するにはワンクッション置く必要がある
            RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
            // The sign of Check chooses the direction. Lower slot indices have larger x, so a
            // positive value means x increases. For example, moving from slot 3 (−140) to slot 1
            // (160) gives Check = 2. At speed 5 and 60 fps the image moves about 8.3 per frame, so
            // it arrives in about 36 frames.
            int Check = currentPos - toMovePos;
            //charTransform変数でキャラクターの座標を調整していく
            Vector3 charTransform = characters[currentPos].GetComponent<RectTransform>().localPosition;
            /*
             for文にしたいけどコルーチンが読めてないためwhile文で妥協
             長所　→　指定した動きを行う事ができる。where文と違い最後まで指定された行動を推測する必要がない
             短所　→　while文の長所（コルーチン）を消してしまう。処理が終わるまで動かない     
             
             右側から左側へ動くキャラクター
             */
            if (Check > 0)
            {
                while (true)
                {
                    // Stops when the image reaches or passes the target, on any click, or at once
                    // in skip mode. The image is then snapped exactly onto the target x.
                    if (charTransform.x >= charImagePositionX[toMovePos] || Input.GetMouseButtonDown(0) || isSkipMode)//クリックされたら瞬間移動
                    {
                        charTransform.x = charImagePositionX[toMovePos];
                        charRect.localPosition = charTransform;
                        // The clone copies the moved object together with its sprite.
                        characters[toMovePos] = Instantiate(characters[currentPos].gameObject, new Vector2(charImagePositionX[toMovePos], charImagePositionY), Quaternion.identity);
                        characters[toMovePos].transform.SetParent(canvas.transform, false);
                        // Instantiate adds "(Clone)" to the name, so the original name is copied
                        // back to keep saving and later commands working.
                        characters[toMovePos].gameObject.name = characters[currentPos].gameObject.name;
                        SortOrderCharImage(characters[toMovePos]);
                        // One frame passes with both objects present before the original is
                        // removed.
                        yield return null;
                        Destroy(characters[currentPos].gameObject);
                        break;
                    }
                    else//charTransformがcharImagePositionX[toMovePos]に代入せれた値(charMoveSpeed)以下になるまで繰り返し実行
                    {
                        yield return null;
                        charTransform.x += charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }

            }
            /*
             左側から右側へ動くキャラクター
             */
            else if (Check < 0)
            {
                while (true)
                {
                    // This is the mirror case: x decreases until it reaches or passes the lower
                    // target.
                    if (charTransform.x <= charImagePositionX[toMovePos] || Input.GetMouseButtonDown(0) || isSkipMode)
                    {
                        charTransform.x = charImagePositionX[toMovePos];
                        charRect.localPosition = charTransform;
                        characters[toMovePos] = Instantiate(characters[currentPos].gameObject, new Vector2(charImagePositionX[toMovePos], charImagePositionY), Quaternion.identity);
                        characters[toMovePos].transform.SetParent(canvas.transform, false);
                        characters[toMovePos].gameObject.name = characters[currentPos].gameObject.name;
                        SortOrderCharImage(characters[toMovePos]);
                        yield return null;
                        Destroy(characters[currentPos].gameObject);
                        break;
                    }
                    else
                    {
                        yield return null;
                        charTransform.x -= charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }

            }
            else
            {
                Debug.Log("同じ場所には移動できません");
            }

        }
        else
        {
            Debug.Log("MCキャラが存在しません");
        }
    }

    /// <summary>
    /// In a UI hierarchy, the first sibling is drawn first and therefore appears behind all of its
    /// siblings.
    /// </summary>
    private void SortOrderCharImage(GameObject gameObj)//キャラクターなどの描写が増えターとした場合は新しいオブジェクトが下に表示されるように
    {
        gameObj.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Slides a character off screen to the right or left and then empties its slot.
    /// </summary>
    private IEnumerator RunAwayCharacters()//キャラクターを右側か左側へ走り去るように退場させる
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }

        if (characters[currentPos] != null)
        {
            //キャラクターを配列で格納しいるため、オブジェクトを実際にアプリケーションシーン上に表示するにはワンクッション置く必要がある
            yield return null;
            Vector3 charTransform = characters[currentPos].GetComponent<RectTransform>().localPosition;
            if (commandText[1] == "R")
            {
                while (true)
                {
                    // Exits once x reaches 500, on a click, or in skip mode. Each of these ends in
                    // DestroyCharacters for that slot.
                    if (charTransform.x >= 500f || Input.GetMouseButtonDown(0) || isSkipMode)
                    {
                        DestroyCharacters(currentPos);
                        break;
                    }
                    else
                    {
                        // The rect is fetched again on every pass, before the frame wait.
                        RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
                        yield return null;
                        charTransform.x += charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }
            }
            else if (commandText[1] == "L")
            {
                while (true)
                {
                    // This is the mirror case for the left side, which exits at x −500.
                    if (charTransform.x <= -500f || Input.GetMouseButtonDown(0) || isSkipMode)
                    {
                        DestroyCharacters(currentPos);
                        break;
                    }
                    else
                    {
                        RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
                        yield return null;
                        charTransform.x -= charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }
            }
            else
            {
                Debug.Log("エラーが発生しました");
            }

        }
        else
        {
            Debug.Log("RA存在しないキャラ番号です");
        }
    }


    /// <summary>
    /// Creates the character just off screen at x 500 or −500 and slides it to its slot's x. For
    /// example, a character entering from the right into slot 2 (x 10) at speed 5 and 60 fps covers
    /// 490 units in about 59 frames.
    /// </summary>
    private IEnumerator RunToPositionCharacters()
    {//RunAwayCharacters関数とセットで使用する。登場人物キャラ登場時に使用
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }

        // Entry needs an empty slot. If the side argument is neither "R" nor "L", nothing is
        // created.
        if (characters[currentPos] == null)
        {
            if (commandText[1] == "R")
            {
                InstantCharactersNotCoroutine(500);
                RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
                Vector3 charTransform = characters[currentPos].GetComponent<RectTransform>().localPosition;
                while (true)
                {
                    // A click or skip mode snaps the character straight onto its slot's x.
                    if (charTransform.x <= charImagePositionX[currentPos] || Input.GetMouseButtonDown(0) || isSkipMode)
                    {
                        charTransform.x = charImagePositionX[currentPos];
                        charRect.localPosition = charTransform;
                        yield return null;
                        break;
                    }
                    else
                    {
                        yield return null;
                        charTransform.x -= charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }
            }
            else if (commandText[1] == "L")
            {
                InstantCharactersNotCoroutine(-500);
                RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
                Vector3 charTransform = characters[currentPos].GetComponent<RectTransform>().localPosition;
                while (true)
                {
                    if (charTransform.x >= charImagePositionX[currentPos] || Input.GetMouseButtonDown(0) || isSkipMode)
                    {
                        charTransform.x = charImagePositionX[currentPos];
                        charRect.localPosition = charTransform;
                        yield return null;
                        break;
                    }
                    else
                    {
                        yield return null;
                        charTransform.x += charMoveSpeed * Time.deltaTime * 100f;
                        charRect.localPosition = charTransform;
                    }
                }
            }
        }
        else
        {
            Debug.Log("RP既に存在するキャラ番号です.");
        }

    }

    /// <summary>
    /// Shakes a character twice around its slot's position, either ±30 in x ("H") or ±10 in y
    /// ("V"), and then snaps it back. This command has no start delay and no click or skip
    /// shortcut. Speed must be positive or the bounds are never reached.
    /// </summary>
    private IEnumerator SwayCharacters()//キャラクターを左右に振る
    {
        if (characters[currentPos] == null)
        {
            Debug.Log("存在しないキャラ番号です");
        }
        else
        {
            RectTransform charRect = characters[currentPos].GetComponent<RectTransform>();
            Vector3 charPos = characters[currentPos].GetComponent<RectTransform>().localPosition;
            if (commandText[1] == "H")
            {
                for (int i = 0; i < 2; i++)
                {
                    while (true)
                    {
                        // Bounds are measured from the slot's base position, not from wherever the
                        // character currently stands.
                        if (charPos.x >= charImagePositionX[currentPos] + 30f)
                        {
                            break;
                        }
                        else
                        {
                            yield return null;
                            charPos.x += charMoveSpeed * Time.deltaTime * 100f;
                            charRect.localPosition = charPos;
                        }
                    }
                    while (true)
                    {
                        if (charPos.x <= charImagePositionX[currentPos] - 30f)
                        {
                            break;
                        }
                        else
                        {
                            yield return null;
                            charPos.x -= charMoveSpeed * Time.deltaTime * 100f;
                            charRect.localPosition = charPos;
                        }
                    }
                }
                yield return null;
                charPos.x = charImagePositionX[currentPos];
                charRect.localPosition = charPos;
            }
            else if (commandText[1] == "V")
            {
                for (int i = 0; i < 2; i++)
                {
                    while (true)
                    {
                        if (charPos.y >= charImagePositionY + 10f)
                        {
                            break;
                        }
                        else
                        {
                            yield return null;
                            // Vertical steps use half the horizontal factor. At speed 5 and 60 fps
                            // that is about 4.2 units per frame instead of 8.3.
                            charPos.y += charMoveSpeed * Time.deltaTime * 50f;
                            charRect.localPosition = charPos;
                        }
                    }
                    while (true)
                    {
                        if (charPos.y <= charImagePositionY - 10f)
                        {
                            break;
                        }
                        else
                        {
                            yield return null;
                            charPos.y -= charMoveSpeed * Time.deltaTime * 50f;
                            charRect.localPosition = charPos;
                        }
                    }
                }
                // After the final frame the character is returned exactly to its base y.
                yield return null;
                charPos.y = charImagePositionY;
                charRect.localPosition = charPos;
            }
        }
    }
    #endregion

    #region StringScenarioFunction
    /// <summary>
    /// Types the body one character every displayStringSpeed frames. The default of 5 at 60 fps
    /// gives about 12 characters per second. A '$' in the body becomes a line break.
    /// </summary>
    private IEnumerator MainStringDisplay()//メインシナリオ表示
    {
        isStringLine = true;
        displaySpeedCount = 0;

        int n = 0;

        mainTextObject.GetComponent<Text>().text = "";
        // Splits on the full-width colon: [0] is the speaker name and [1] is the body. Any text
        // after a second colon is not shown.
        novelText = tmp.Split('：');
        nameTextObject.GetComponent<Text>().text = novelText[0];

        //次へいくためのクリック判定
        for (; ; )
        {
            displaySpeedCount++;
            yield return null;

            // The counter goes up before each frame wait, so the first character appears on the
            // displayStringSpeed-th frame.
            if (displaySpeedCount % displayStringSpeed == 0)
            {
                if (novelText[1][n] == '$')
                {
                    mainTextObject.GetComponent<Text>().text += "\n";
                    n++;
                    continue;
                }
                mainTextObject.GetComponent<Text>().text += novelText[1][n].ToString();
                n++;
            }
            // A click, reaching the end of the body, or skip mode ends the typing. The full line
            // is then written below.
            if (Input.GetMouseButtonDown(0) || n >= novelText[1].Length || isSkipMode)//ドットの序盤に↑クリックされた瞬間次への処理へ行くことが起きるためのbool型変数で管理したら解決
            {
                break;
            }
        }
        // The text is rebuilt from scratch so that an interrupted line is shown complete, with '$'
        // still turned into line breaks.
        mainTextObject.GetComponent<Text>().text = "";
        for (int i = 0; i < novelText[1].Length; ++i)
        {
            if (novelText[1][i] == '$')
            {
                mainTextObject.GetComponent<Text>().text += "\n";
            }
            else
            {
                mainTextObject.GetComponent<Text>().text += novelText[1][i].ToString();
            }
        }
        yield return null;

        //オートモードの場合のみ
        if (isAutoMode)
        {
            // Auto mode holds the finished line for 30 more frames before clearing isStringLine,
            // which lets the loop move on.
            for (int i = 0; i < 30; i++)
            {
                yield return null;
            }
        }

        isStringLine = false;
    }
    #endregion

    #region ExtraUtilitiesFunction
    private void ToListString()
    {
        currentSceneName = SceneManager.GetActiveScene().name;
        // The scenario file is found by the active scene's name under Resources/Scenarios.
        textAsset = Resources.Load("Scenarios/" + currentSceneName) as TextAsset;//シナリオファイルはassets/scripts/Resources/のscenariosフォルダから探してくる

        // CRLF line endings are turned into '\n' first, so no line keeps a '\r'.
        scenarioList = textAsset.text.Replace("\r\n", "\n").Split('\n').ToList();//一文ずつリストにしておく

        // listLength is counted before comment and empty lines are removed.
        listLength = scenarioList.Count();//リストの要素を数える

        // currentTextLine, and any saved line number, index this filtered list and not the raw
        // file.
        scenarioList.RemoveAll(CommentCheckInString);
    }
    private bool CommentCheckInString(string comment)
    {
        // Matches empty lines and lines whose first character is '/'.
        return comment.Length == 0 || comment[0] == '/';
    }

    #endregion

    #region DirectingFunction
    /// <summary>
    /// Fades BlackOut from alpha 0 up to 1, always starting from 0 whatever the current alpha is.
    /// Alpha rises by alphaParameter / 10 per second, so a rate of 3 takes about 3.3 s.
    /// </summary>
    private IEnumerator ScreenBlackOut()
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }

        Color color = BlackOut.GetComponent<Image>().color;
        color.a = 0f;

        while (true)
        {
            // Skip mode jumps straight to the end alpha.
            if (color.a >= 1f || isSkipMode)
            {
                color.a = 1f;
                BlackOut.GetComponent<Image>().color = color;
                break;
            }
            else
            {
                color.a += alphaParameter * Time.deltaTime / 10f;
                BlackOut.GetComponent<Image>().color = color;
                yield return null;
            }
        }
    }

    /// <summary>
    /// This is the reverse of ScreenBlackOut: alpha starts at 1 and falls to 0 at the same rate.
    /// </summary>
    private IEnumerator ScreenFadeIn()
    {
        if (!isSkipMode)
        {
            yield return new WaitForSeconds(waitTime * waitTimeTimes);
        }
        else
        {
            yield return null;
        }

        Color color = BlackOut.GetComponent<Image>().color;
        color.a = 1f;

        while (true)
        {
            // Skip mode jumps straight to fully transparent.
            if (color.a <= 0f || isSkipMode)
            {
                color.a = 0f;
                BlackOut.GetComponent<Image>().color = color;
                break;
            }
            else
            {
                color.a -= alphaParameter * Time.deltaTime / 10f;
                BlackOut.GetComponent<Image>().color = color;
                yield return null;
            }
        }

    }
    #endregion

    #region BackLogSection
    /// <summary>
    /// Appends the current line to the backlog text with the name padded to six full-width
    /// characters. Names longer than six get no padding.
    /// </summary>
    private void DisplayBackLog()
    {
        // Splits tmp again, so this must run while tmp still holds the dialogue line just started.
        novelText = tmp.Split('：');
        Text backLogText = backLogTextObj.GetComponent<Text>();
        int diffNameCount = backLogNameMax - novelText[0].Length;
        backLogText.text += novelText[0];
        for (int n = 0; n < diffNameCount; n++)
        {
            backLogText.text += ("　");
        }

        backLogText.text += ("：");

        int newLineCount = 0;

        for (int n = 0; n < novelText[1].Length; n++)
        {
            // The backlog wraps every 16 characters with an indent that lines up under the padded
            // name. A '$' is skipped rather than turned into a newline, and one at the end ends it.
            if (newLineCount % backLogMax == 0 && newLineCount != 0)
            {
                // The indent is seven full-width spaces: six for the padded name and one for the
                // colon.
                backLogText.text += ("\n　　　　　　　");
            }

            if (novelText[1][n] == '$')
            {
                n++;
                if (n >= novelText[1].Length)
                {
                    break;
                }
            }

            backLogText.text += novelText[1][n].ToString();
            newLineCount++;

        }
        backLogText.text += "\n\n";
    }

    /// <summary>
    /// While the backlog is open it is moved to the last sibling so it draws on top. Otherwise it
    /// is moved to the first sibling, behind the rest. The last index comes from Canvas's child
    /// count, which matches only while BackLog is a direct child of Canvas.
    /// </summary>
    private void OnScreenBackLog()
    {
        isOnScreenBackLog = UIs[0].GetComponent<TextUIBehavior>().IsGetBackLogDisplay();
        if (isOnScreenBackLog)
        {
            int childCount;
            childCount = canvas.transform.childCount;//childCountから1引かないと子要素の要素番号が分かんない
            backLogParent.transform.SetSiblingIndex(childCount - 1);
        }
        else
        {
            backLogParent.transform.SetSiblingIndex(0);
        }
    }
    #endregion

    #region PointerUInOrNot
    /// <summary>
    /// True when any of the five buttons reports the pointer over it.
    /// </summary>
    private void OnPointerUI()//getterで取得できるよ
    {
        if (UIs[0].GetComponent<TextUIBehavior>().IsGetOnPointer() || UIs[1].GetComponent<TextUIBehavior>().IsGetOnPointer() || UIs[2].GetComponent<TextUIBehavior>().IsGetOnPointer()
            || UIs[3].GetComponent<TextUIBehavior>().IsGetOnPointer() || UIs[4].GetComponent<TextUIBehavior>().IsGetOnPointer())
        {
            isPointerOnUI = true;
        }
        else
        {
            isPointerOnUI = false;
        }
    }
    #endregion

    /// <summary>
    /// Auto and skip can both be set at once, and the loop advances when either one is set.
    /// </summary>
    private void SwitchGameMode()
    {
        isAutoMode = UIs[1].GetComponent<TextUIBehavior>().IsGetAutoMode();
        isSkipMode = UIs[2].GetComponent<TextUIBehavior>().IsGetSkipMode();
    }

    

    #region GetSaveLoadDatas
    /// <summary>
    /// Fills arrays supplied by the caller, which need at least five elements. For each slot it
    /// writes 1 and the object name if the slot is occupied, or 0 and null if it is empty. The
    /// saved line is the index the loop is on, which is the next line to run while the loop waits
    /// for a click.
    /// </summary>
    public void GetCurrentData(ref string sceneName,ref int lineNum,ref int[] existChara,ref string[] charaName,ref string currentBack)
    {
        for(int i = 0; i < 5; i++)
        {
            if(characters[i])
            {
                existChara[i] = 1;
                charaName[i] = characters[i].gameObject.name;
            }
            else
            {
                existChara[i] = 0;
                charaName[i] = null;
            }
        }

        sceneName = currentSceneName;
        lineNum = currentTextLine;
        currentBack = backGroundObject.gameObject.name;
    }

    //ロード直後に一度呼ばれるようにしておく（coroutineで処理している）
    public void GetSaveData()
    {
        // Reads the slot chosen in LoadCoroutine and keeps the result in sd for LoadAndStartGame.
        sd = saveDataObject.GetComponent<SaveDataManager>().DoLoad(loadSlotNum);
    }

    //SaveLoadUIから受け取った番号からSaveManagerを呼び出して値を展開する
    public void LoadCoroutine(int slotNum)
    {
        // Kept in a field because GetSaveData runs later, inside LoadAndStartGame.
        loadSlotNum = slotNum;
        // This stops the script loop, any typing and any running command before the saved state is
        // restored, and clears the typing flag that a stopped line would have left set.
        StopAllCoroutines();
        isStringLine = false;
        StartCoroutine("LoadAndStartGame");
    }

    /// <summary>
    /// Order matters here: close the save and load UI, reload the script list, fade to black, read
    /// the slot, clear the five slots, rebuild characters, set the background, fade in, and restart
    /// the loop.
    /// </summary>
    private IEnumerator LoadAndStartGame()
    {
        // Clearing the button flags stops GetSaveLoadMode from reopening the panel on the next
        // frame.
        SaveLoadDisplayActiveFalse();
        ToListString();
        // A fade rate of 3 makes the blackout take about 3.3 s.
        alphaParameter = 3f;
        yield return ScreenBlackOut();//一回画面を黒くしておいて後で明るくする
        GetSaveData();
        currentSceneName = sd.currentSceneName;
        currentTextLine = sd.currentTextLineNum;
        for (int i = 0; i < 5; i++)
        {
            loadExistChara[i] = sd.charNum[i];
            loadCharaName[i] = sd.charName[i];
        }
        loadBackName = sd.currentBackName;
        // Empty slots only log a message here.
        for (int i = 0; i < 5; i++)
        {
            DestroyCharacters(i);
        }

        // The frame wait lets the pending Destroy calls take effect before new images fill the
        // same slots.
        yield return null;
        for (int i = 0; i < 5; i++)
        {
            if (loadExistChara[i] == 1)
            {
                // InstantCharactersForLoad writes into characters[currentPos] but reads the name
                // by pos, so both are set to i.
                currentPos = i;
                InstantCharactersForLoad(charImagePositionX[i], i);
            }
        }

        yield return null;
        ChangeBackGroundForLoad();

        // The fade-in starts after 0.03 × 60 = 1.8 s, or after one frame in skip mode. It then
        // lasts about 3.3 s at the rate set above.
        waitTimeTimes = 60;

        yield return ScreenFadeIn();
        // The new loop resumes at the restored currentTextLine and waits there for the next click
        // or auto/skip step.
        StartCoroutine("OnClickToNextString");
        
    }

    //更なる負荷分散
    private void InstantCharactersForLoad(float positionX, int pos)//InstantCharactersの負荷分散用
    {
        // Rebuilds a saved character at its slot's x using the saved name as the sprite path. It
        // has no animation and no delay.
        string s = charactersPath + loadCharaName[pos];
        GameObject basePrefab = (GameObject)Resources.Load(prefabPath + "Character1");
        characters[currentPos] = Instantiate(basePrefab, new Vector3(positionX, charImagePositionY, 0f), Quaternion.identity);
        characters[currentPos].gameObject.name = loadCharaName[pos];
        characters[currentPos].transform.SetParent(canvas.transform, false);
        characters[currentPos].GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
        SortOrderCharImage(characters[currentPos]);
    }

    private void ChangeBackGroundForLoad()
    {
        // Uses the saved name both as the sprite path and as the object name, matching what
        // ChangeBackGround does.
        string s = (backGroundPath + loadBackName);
        backGroundObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(s);
        backGroundObject.gameObject.name = loadBackName;
    }
    #endregion

    /// <summary>
    /// Shows the save/load panel whenever either button flag is set. The status becomes 1 for save
    /// or 2 for load, and save wins if both flags are set. The status is not reset here, so it
    /// keeps its last value until another mode is chosen.
    /// </summary>
    private void GetSaveLoadMode()
    {
        isSaveMode = UIs[3].GetComponent<TextUIBehavior>().IsGetSaveMode();
        isLoadMode = UIs[4].GetComponent<TextUIBehavior>().IsGetLoadMode();

        if (isSaveMode || isLoadMode)
        {
            saveLoadDisplay.SetActive(true);
            if (isSaveMode)
            {
                saveOrLoadStatus = 1;
            }
            else if (isLoadMode)
            {
                saveOrLoadStatus = 2;
            }
        }
    }

    /// <summary>
    /// The status is 0 before the panel has first been opened, 1 after save was chosen and 2 after
    /// load was chosen.
    /// </summary>
    public int GetSaveLoadStatus()
    {
        return saveOrLoadStatus;
    }

    public void SaveLoadDisplayActiveFalse()
    {
        // Both buttons' flags are cleared as well. Otherwise GetSaveLoadMode would show the panel
        // again on the next frame.
        UIs[3].GetComponent<TextUIBehavior>().AllFragDown();
        UIs[4].GetComponent<TextUIBehavior>().AllFragDown();
        saveLoadDisplay.SetActive(false);
        isSaveMode = isLoadMode = false;
    }
}
