using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Builds icon sprites from downloaded or raw image data, using one fixed 162x162 rectangle
/// anchored at the texture origin.
/// </summary>
public class MgSpriteMaker
{
    Rect m_kIconRect;
    Vector2 m_kIconPivot;

    /// <summary>
    /// Until Initialize runs, the rectangle is Rect.zero, so sprites must not be created before
    /// then.
    /// </summary>
    public MgSpriteMaker()
    {
        m_kIconRect = Rect.zero;
        m_kIconPivot = Vector2.zero;
    }

    ////////////////////////////////////////////////////////////////////////////
    /// @fn		public void Initialize()
    /// @brief	초기화 함수 이후에 m_kIconRect변수가 대입된다.
    /// @param	void
    ////////////////////////////////////////////////////////////////////////////
    public void Initialize()
    {
        // The rectangle covers the full 162x162 icon. The texture has to be at least that large,
        // or Sprite.Create rejects it.
        m_kIconRect = new Rect(0.0f, 0.0f, 162.0f, 162.0f);
        // A zero pivot puts the sprite origin at its bottom-left corner.
        m_kIconPivot = Vector2.zero;
    }

    ////////////////////////////////////////////////////////////////////////////
    /// @fn		public Sprite CreateSpriteByDownloadHandler(DownloadHandlerTexture
    /// kDownloadHandlerTexture)
    /// @brief	웹데이터를 이용해서 Sprite를 만드는 함수
    /// @param	DownloadHandlerTexture kDownloadHandlerTexture
    ////////////////////////////////////////////////////////////////////////////
    public Sprite CreateSpriteByDownloadHandler(DownloadHandlerTexture kDownloadHandlerTexture)
    {
        var _kTexture2d = kDownloadHandlerTexture.texture;
        var _kSprite = CreateSprite(_kTexture2d);

        return _kSprite;
    }

    ////////////////////////////////////////////////////////////////////////////
    /// @fn		public Sprite CreateSpriteByByte(byte[] arrRawData)
    /// @brief	Byte데이터를 이용해서 Sprite를 만드는 함수
    /// @param	byte[] arrRawData
    ////////////////////////////////////////////////////////////////////////////
    public Sprite CreateSpriteByByte(byte[] arrRawData)
    {
        //! 162x162 PNG
        var _kTexture2d = new Texture2D(162, 162);
        // LoadImage resizes the texture to the decoded image, so the 162x162 given at construction
        // is only a starting size.
        _kTexture2d.LoadImage(arrRawData);
        var _kSprite = CreateSprite(_kTexture2d);

        return _kSprite;
    }

    ////////////////////////////////////////////////////////////////////////////
    /// @fn		private Sprite CreateSprite(Texture2D kTexture2d)
    /// @brief	Texture2D를 이용해서 Sprite를 만드는 함수
    /// @param	Texture2D kTexture2d
    ////////////////////////////////////////////////////////////////////////////
    private Sprite CreateSprite(Texture2D kTexture2d)
    {
        return Sprite.Create(kTexture2d, m_kIconRect, m_kIconPivot);
    }
}
