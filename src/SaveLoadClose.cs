using UnityEngine;

/// <summary>
/// Close button on the save/load screen; it asks NovelManager to hide the screen.
/// </summary>
public class SaveLoadClose : MonoBehaviour
{
    private GameObject novelManager;            //ノベルマネージャのオブジェクト

    // Start is called before the first frame update
    void Start()
    {
        novelManager = GameObject.Find("ScenarioManager");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //クリックされたとき
    public void PointerOnClick()
    {
        // Looked up in Start, so the ScenarioManager object must exist before the first click.
        novelManager.GetComponent<NovelManager>().SaveLoadDisplayActiveFalse();
    }
}
