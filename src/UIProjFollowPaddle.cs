using TMPro;
using UnityEngine;

/// <summary>
///     Script that is used to pass the numbers of the projected trajectory from world space to screen space.
/// </summary>
public class UIProjFollowPaddle : MonoBehaviour
{
    [SerializeField] private Paddle pad;
    [SerializeField] private Camera cam;

    private RectTransform numProjUI;
    private TextMeshProUGUI textMeshPro;

    private void Awake()
    {
        numProjUI = GetComponent<RectTransform>();
        textMeshPro = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Only the text renderer is toggled, so the label keeps following the paddle while hidden.
        if (pad.Disappear)
        {
            textMeshPro.enabled = false;
        }
        else
        {
            textMeshPro.enabled = true;
        }

        //calcolo la posizione della racchetta nel mondo e la passo in uno spazio che posso usare, scegliendo delle coordinate appropriate

        var worldProj = cam.WorldToScreenPoint(pad.transform.position);

        // Set every frame from screen pixels, so it tracks the moving paddle. This holds only on a
        // canvas measured in screen pixels.
        numProjUI.position = worldProj;
    }
}
