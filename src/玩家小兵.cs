using UnityEngine;

/// <summary>
/// Empty component that does nothing on start or update.
/// </summary>
public class 玩家小兵 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
