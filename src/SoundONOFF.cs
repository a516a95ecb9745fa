/*
 * Handles a click on one sound option: it turns itself black, gives its paired option the config's
 * disable colour, and has the parent config repeat that choice across all three menus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class SoundONOFF : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] TextMeshProUGUI soundOpOther;
    private EqualOptionSoundConfig conf; 
    private TMPro.TextMeshProUGUI soundOp;
    
    private void Awake()
    {
        soundOp = GetComponent<TMPro.TextMeshProUGUI>();
        
        conf = GetComponentInParent<EqualOptionSoundConfig>();
    }

    public void SoundOn()
    {
        AudioListener.volume = 1;
    }

    public void SoundOff()
    {
        AudioListener.volume = 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        soundOp.color = Color.black;

        soundOpOther.color = conf.disableColor;
        // Only object names containing the uppercase text ON count as the ON choice; every other
        // name is sent as OFF.
        conf.ChangeAllButtons(name.Contains("ON") ? "ON" : "OFF");
    }
}
