using TMPro;
using UnityEngine;

/// <summary>
///     Script used to show an initial phrase near the paddle at the start of the game.
/// </summary>
public class UIPhrasePad : MonoBehaviour
{
    [SerializeField] private Paddle pad;

    [SerializeField] private Camera cam;

    private RectTransform phraseUI;
    private TextMeshProUGUI textMeshPro;

    private void Awake()
    {
        phraseUI = GetComponent<RectTransform>();
        textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    public void SayPhrase(string phrase)
    {
        textMeshPro.text = phrase;

        Vector3 pos;
        // The offset is mirrored by tag: Player1 text sits 2.1 units right, any other paddle 2.1
        // units left, both 1.3 units up.
        if (pad.gameObject.CompareTag("Player1"))
        {
            pos = cam.WorldToScreenPoint(pad.transform.position + new Vector3(2.1f, 1.3f));
        }
        else
        {
            pos = cam.WorldToScreenPoint(pad.transform.position + new Vector3(-2.1f, 1.3f));
        }

        // Screen pixels match RectTransform.position only on a canvas whose units are screen
        // pixels, such as Screen Space - Overlay.
        phraseUI.position = pos;
    }
}
