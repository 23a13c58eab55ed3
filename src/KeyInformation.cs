using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Manage and controll Keyboard information
/// </summary>
public class KeyInformation : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI keypad;

    [SerializeField]
    public TextMeshProUGUI textObject;
    public GameObject kpad;

    public KeyCode key;
    public string _text;
    private RectTransform kpadRectTransform;

    private void Awake()
    {
        kpadRectTransform = kpad.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Update KeyInformation which using billboard UI
    /// </summary>
    public void UpdateText()
    {
        Debug.Log(key.ToString());
        Debug.Log(_text);

        keypad.text = key.ToString();
        textObject.text = _text;
    }


    private void Update()
    {
        // Parse the text to a valid KeyCode
        if (System.Enum.TryParse(keypad.text, out KeyCode parsedKey))
        {
            if (Input.GetKeyDown(parsedKey))
            {
                // Color
                kpadRectTransform.GetComponent<Image>().DOColor(new Color(0.702f, 0.702f, 0.702f, 1f), 0.2f);

                // Move
                kpadRectTransform.DOLocalMoveY(-0.0025f, 0.5f);
            }
            else if (Input.GetKeyUp(parsedKey))
            {
                // Color
                kpadRectTransform.GetComponent<Image>().DOColor(Color.white, 0.2f);

                // Move
                kpadRectTransform.DOLocalMoveY(0.1374f, 0.5f);
            }
        }
        else
        {
            // Handle case where keypad.text is not a valid KeyCode
            Debug.LogError("Invalid key code in keypad.text: " + keypad.text);
        }
    }
}
