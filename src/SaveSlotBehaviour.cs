using UnityEngine;

/// <summary>
/// Per-slot click flag that SaveDataManager polls when a save or load runs.
/// </summary>
public class SaveSlotBehaviour : MonoBehaviour
{
    private GameObject saveManager;                     //セーブ管理のクラスのオブジェクト
    private bool isClick;                               //クリックされたか

    // Start is called before the first frame update
    void Start()
    {
        // The SaveDataManager is found on an object named "TestJson", so that name must stay in
        // the scene.
        saveManager = GameObject.Find("TestJson");
        isClick = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool IsGetClick() { return isClick; }        //クリックされたか返す

    //セーブスロットのオブジェクトがクリックされた時
    public void OnSaveFrag()
    {
        // The flag is set before SaveOrLoad runs, because the coroutine finds the clicked slot by
        // this flag.
        isClick = true;
        saveManager.GetComponent<SaveDataManager>().SaveOrLoad();//セーブかロードの管理クラスに渡す
    }

    //クリックされたフラグを初期化
    public void OffSaveFrag()
    {
        isClick = false;
    }
}
