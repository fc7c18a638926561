/*
 * Bridges SaveDatas and disk: SaveJsonData serializes and writes through FileControll, and
 * LoadJsonData returns null when nothing usable was read.
 */
using UnityEngine;

public static class SaveDataManagement
{
    public static void SaveJsonData(SaveDatas data, string filePath)
    {
        if(FileControll.WriteFile(filePath, data.ToJson()))
        {
            Debug.Log("セーブ完了");
        }
    }

    //ロードだよ
    public static SaveDatas LoadJsonData(string filePath)
    {
        string json = FileControll.ReadFile(filePath);
        // ReadFile returns an empty string on any read exception, such as a missing file, so both
        // an empty and an unreadable file yield null.
        if (!"".Equals(json))
        {
            SaveDatas saveData = new SaveDatas();
            return saveData.FromJson(json);
        }
        return null;
    }
}

//セーブファイルへの書き込み
public static class FileControll
{
    public static bool WriteFile(string filePath, string json)
    {
        try
        {
            System.IO.File.WriteAllText(filePath, json);
            return true;
        }
        catch
        {
            Debug.LogError("書き込みに失敗しました");
            return false;
        }
    }

    public static string ReadFile(string filePath)
    {
        try
        {
            return System.IO.File.ReadAllText(filePath);
        }
        catch
        {
            return "";
        }
    }
}
