using UnityEngine;

public class CubeCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Tweens towards (1, 1) over two seconds once, when the object starts.
        transform.LeanMove((Vector2)new Vector2Int(1, 1), 2f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
