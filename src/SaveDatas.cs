/*
 * Holds one slot's state in public fields for JsonUtility; FromJson returns a new instance rather
 * than filling this one.
 */
using System;

[Serializable]
public class SaveDatas
{
    public string currentSceneName;
    public int[] charNum = new int[5];
    public string[] charName = new string[5];
    public int currentTextLineNum;
    public string currentBackName;

    //Json化
    public string ToJson()
    {
        return UnityEngine.JsonUtility.ToJson(this);
    }

    //Json化したものから読み込み
    public SaveDatas FromJson(string jsonStr)
    {
        return UnityEngine.JsonUtility.FromJson<SaveDatas>(jsonStr);
    }
}
