using UnityEngine;

/// <summary>
///     In this script it is possible to set the 3 option of in-game menus with the same color.
/// </summary>
public class EqualOptionSoundConfig : MonoBehaviour
{
    /// <summary>
    /// Colour of the option that is not chosen, here and in SoundONOFF.OnPointerClick.
    /// </summary>
    public readonly Color disableColor = new Color(229 / 255f, 114 / 255f, 37 / 255f);
    [SerializeField] private TMPro.TextMeshProUGUI soundONStartMenu;
    [SerializeField] private TMPro.TextMeshProUGUI soundOFFStartMenu;

    [SerializeField] private TMPro.TextMeshProUGUI soundONPauseMenu;
    [SerializeField] private TMPro.TextMeshProUGUI soundOFFPauseMenu;

    [SerializeField] private TMPro.TextMeshProUGUI soundONEndMenu;
    [SerializeField] private TMPro.TextMeshProUGUI soundOFFEndMenu;

    /// <summary>
    ///     Changes all buttons according to the selection in another menu.
    /// </summary>
    /// <param name="opt"></param>
    public void ChangeAllButtons(string opt)
    {
        // Any value other than "ON" selects the OFF state. In every menu the chosen option turns
        // black and the other turns disableColor.
        if (opt == "ON")
        {
            soundONStartMenu.color = Color.black;
            soundONPauseMenu.color = Color.black;
            soundONEndMenu.color = Color.black;

            soundOFFStartMenu.color = disableColor;
            soundOFFPauseMenu.color = disableColor;
            soundOFFEndMenu.color = disableColor;
        }
        else
        {
            soundONStartMenu.color = disableColor;
            soundONPauseMenu.color = disableColor;
            soundONEndMenu.color = disableColor;

            soundOFFStartMenu.color = Color.black;
            soundOFFPauseMenu.color = Color.black;
            soundOFFEndMenu.color = Color.black;
        }
    }
}
