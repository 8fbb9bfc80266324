using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Doubles font size and box, then halves scale: 20pt in 100x30 becomes 40pt in 200x60, same size
/// on screen.
/// </summary>
public class AutoFontScale : MonoBehaviour
{
    void Awake()
    {
        Text[] arrText = GetComponentsInChildren<Text>();
        foreach (Text t in arrText)
        {
            t.fontSize *= 2;
            t.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(t.GetComponent<RectTransform>().sizeDelta.x * 2, t.GetComponent<RectTransform>().sizeDelta.y * 2);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
