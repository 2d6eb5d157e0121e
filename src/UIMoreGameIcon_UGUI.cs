/*
 * Maps each ImageType value to one of seven Image fields through CheckImage. GetImage, SetImage,
 * SetAlpha and SetActiveImage all resolve their target that way, then change its sprite, its
 * colour alpha or its active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMoreGameIcon_UGUI : MonoBehaviour, UIMoreGame_Interface
{
    public Image m_BgImg;
    public Image m_CloseImg;
    public Image m_MoreImg;
    public Image m_StartImg;
    public Image m_IconImg;
    public Image m_GotImg;
    public Image m_ShadowImg;

    public Image GetImage(ImageType imageType)
    {
        return CheckImage(imageType);
    }

    public void SetImage(ImageType imageType, Texture2D texture)
    {
        Image image = CheckImage(imageType);

        // A new Sprite covering the whole texture is made on each call, with its pivot at the
        // bottom-left corner (Vector2.zero).
        image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
    }

    public void SetAlpha(ImageType imageType, float value)
    {
        Image image = CheckImage(imageType);

        // Color is a struct, so it is copied, changed and assigned back, because assigning
        // image.color.a directly does not compile.
        Color color = image.color;

        color.a = value;

        image.color = color;
    }

    public void SetActiveImage(ImageType imageType, bool isActive)
    {
        Image image = CheckImage(imageType);

        image.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Returns null for a value that matches none of the seven cases.
    /// </summary>
    public Image CheckImage(ImageType imageType)
    {
        Image image = null;

        switch (imageType)
        {
            case ImageType.BG:
                image = m_BgImg;
            break;

            case ImageType.Close:
                image = m_CloseImg;
            break;

            case ImageType.More:
                image = m_MoreImg;
            break;

            case ImageType.Start:
                image = m_StartImg;
            break;

            case ImageType.Icon:
                image = m_IconImg;
            break;

            case ImageType.GotIt:
                image = m_GotImg;
            break;

            case ImageType.Shadow:
                image = m_ShadowImg;
            break;
        }

        return image;
    }

}
