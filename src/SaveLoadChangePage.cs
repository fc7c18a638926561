using UnityEngine;

/// <summary>
/// Page-change button behaviour; its click handler currently does nothing.
/// </summary>
public class SaveLoadChangePage : MonoBehaviour
{
    private GameObject novelManager;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PointerOnClick()
    {
        
    }
}
