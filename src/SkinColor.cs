/*
 * Tints this object on start with one of two shared colors from PlayerInfo, chosen by
 * skinColorType, and applies it to each of a SpriteRenderer, UI Image or UI Text that is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinColor : MonoBehaviour
{
    public enum SkinColorType
    {
        SKIN_BLACK,
        SKIN_WHITE
    };

    public SkinColorType skinColorType = SkinColorType.SKIN_BLACK;

    // Use this for initialization
    void Start()
    {
        // Black is the default, so every type except SKIN_WHITE keeps it.
        Color color = PlayerInfo.Instance.blackColor;

        if (skinColorType == SkinColorType.SKIN_WHITE)
            color = PlayerInfo.Instance.whiteColor;

        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        
        if (sp != null)
            sp.color = color;

        Image image = GetComponent<Image>();
        
        if (image != null)
            image.color = color;

        Text txt = GetComponent<Text>();
        
        if (txt != null)
            txt.color = color;
    }
}
