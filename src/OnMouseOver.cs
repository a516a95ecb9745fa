/*
 * Highlights a menu text while the pointer is over it: entering adds underline to the bold style
 * and plays the cursor sound, and leaving goes back to bold only.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private TMPro.TextMeshProUGUI soundOp;
    private void Awake()
    {
        soundOp = GetComponent<TMPro.TextMeshProUGUI>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        soundOp.fontStyle = TMPro.FontStyles.Bold | TMPro.FontStyles.Underline;
        AudioManager.Play("CursorON");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        soundOp.fontStyle = TMPro.FontStyles.Bold;
    }
}
