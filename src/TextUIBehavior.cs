/*
 * Gives each toolbar button a hover tint and a toggled mode flag, choosing the flag by the
 * GameObject's name (BackLogUI, AutoUI, SkipUI, SaveUI or LoadUI). Pointer events set the tint and
 * the pointer flag, clicks flip the matching flag, and getters expose the flags. While auto or
 * skip mode is on, Update reapplies the tint each frame so it stays after the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextUIBehavior : MonoBehaviour
{
    private bool isBackLogDisplay;              //バックログを表示するかどうか
    private bool isPointerOnUI;                 //UIの上にポインタがあるかどうか
    private bool isAutoMode;                    //オートモードかどうか
    private bool isSkipMode;                    //スキップモードかどうか
    private bool isSaveMode;                    //セーブモードかどうか
    private bool isLoadMode;                    //ロードモードかどうか
    /// <summary>
    /// Grey level for the tint: 0.75 on each colour channel at full alpha.
    /// </summary>
    private float changeColor = 0.75f;          //UIを何色にするか

    // Start is called before the first frame update
    void Start()
    {
        isBackLogDisplay = false;
        isPointerOnUI = false;
        isAutoMode = false;
        isSkipMode = false;
        isSaveMode = false;
        isLoadMode = false;
    }

    // Update is called once per frame
    void Update()
    {
        AutoUIColorChange();
        SkipUIColorChange();
    }

    //ポインタが当たった時
    public void PointerEnterBehavior()
    {
        GetComponent<Image>().color = new Color(changeColor, changeColor, changeColor, 1);
        isPointerOnUI = true;
    }

    //ポインタが当たっていないとき
    public void PointerExitBehavior()
    {
        GetComponent<Image>().color = new Color(1, 1, 1, 1);
        isPointerOnUI = false;
    }

    //クリックされたとき
    public void PointerClickBehavior()
    {
        // Each click flips one flag, so a second click turns the mode off; any other name changes
        // nothing.
        if (gameObject.name == "BackLogUI")
        {
            if (!isBackLogDisplay)
                isBackLogDisplay = true;
            else
                isBackLogDisplay = false;
        }
        else if (gameObject.name == "AutoUI")
        {
            if (!isAutoMode)
                isAutoMode = true;
            else
                isAutoMode = false;
        }
        else if (gameObject.name == "SkipUI")
        {
            if (!isSkipMode)
                isSkipMode = true;
            else
                isSkipMode = false;
        }
        else if (gameObject.name == "SaveUI")
        {
            if (!isSaveMode)
                isSaveMode = true;
            else
                isSaveMode = false;
        }
        else if (gameObject.name == "LoadUI")
        {
            if (!isLoadMode)
                isLoadMode = true;
            else
                isLoadMode = false;

        }

    }

    /// <summary>
    /// Each instance keeps its own flags, so IsGetAutoMode, for example, can be true only on the
    /// AutoUI instance.
    /// </summary>
    public bool IsGetOnPointer() { return isPointerOnUI; }          //ポインタが上にあるか返す
    public bool IsGetBackLogDisplay() { return isBackLogDisplay; }  //バックログを表示しているか返す
    public bool IsGetAutoMode() { return isAutoMode; }              //オートモードかどうか返す
    public bool IsGetSkipMode() { return isSkipMode; }              //スキップモードかどうか返す
    public bool IsGetSaveMode() { return isSaveMode; }              //セーブモードかどうか返す
    public bool IsGetLoadMode() { return isLoadMode; }              //ロードモードかどうか返す

    //オートの色変更
    private void AutoUIColorChange()
    {
        // PointerExitBehavior resets the colour to white, but while auto mode is on this turns it
        // grey again on the next Update.
        if (gameObject.name == "AutoUI" && isAutoMode)
        {
            // Sets the hover tint alone, so isPointerOnUI still follows the pointer.
            GetComponent<Image>().color = new Color(changeColor, changeColor, changeColor, 1);
        }
    }

    //スキップの色変更
    private void SkipUIColorChange()
    {
        if (gameObject.name == "SkipUI" && isSkipMode)
        {
            GetComponent<Image>().color = new Color(changeColor, changeColor, changeColor, 1);
        }
    }
    
    //セーブとロードフラグを落とす
    public void AllFragDown()
    {
        // Only the save and load flags are cleared; backlog, auto and skip keep their state.
        isSaveMode = false;
        isLoadMode = false;
    }
}
