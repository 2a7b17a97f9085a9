using UnityEngine;

/// <summary>
/// One cell of a sprite sheet (a "_Dict" image holding square sprites in rows, read from the top
/// left): drawn with the sheet's texture and material, and with UVs limited to the cell. The
/// renderer (DelayedRenderer, SpriteObject) reads the cell from Draw_IndexX/Draw_IndexY and its
/// share of the sheet from Draw_WidthPercentage/Draw_HeightPercentage.
/// </summary>
public class GameImageIndexer : IGameImage
{
    private readonly GameImage gridImage;
    private readonly int spriteImageSize;
    private readonly int index;

    public GameImageIndexer( GameImage GridImage, int SpriteImageSize, int Index )
    {
        this.gridImage = GridImage;
        this.spriteImageSize = SpriteImageSize;
        this.index = Index;
    }

    #region Cell
    // The sheet's size is known only once its texture has loaded; until then the cell is the
    // first one and takes the whole sheet.
    private int GetSpritesPerRow()
    {
        if ( this.gridImage.SpriteWidth <= 0 || this.spriteImageSize <= 0 )
            return 1;
        int perRow = this.gridImage.SpriteWidth / this.spriteImageSize;
        return perRow < 1 ? 1 : perRow;
    }

    public int Draw_IndexX
    {
        get { return this.gridImage.SpriteWidth <= 0 ? 0 : this.index % GetSpritesPerRow(); }
    }

    public int Draw_IndexY
    {
        get { return this.gridImage.SpriteWidth <= 0 ? 0 : this.index / GetSpritesPerRow(); }
    }

    public float Draw_WidthPercentage
    {
        get { return this.gridImage.SpriteWidth <= 0 ? 1f : (float)this.spriteImageSize / this.gridImage.SpriteWidth; }
    }

    public float Draw_HeightPercentage
    {
        get { return this.gridImage.SpriteHeight <= 0 ? 1f : (float)this.spriteImageSize / this.gridImage.SpriteHeight; }
    }
    #endregion

    #region IGameImage, from the sheet
    public int ID
    {
        get { return this.gridImage.ID; }
    }

    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        return this.gridImage.GetMaterial( ShaderType, IsForImmediateDraw );
    }

    public Texture2D GetTexture()
    {
        return this.gridImage.GetTexture();
    }

    public bool CheckIfNeedsToLoad()
    {
        return this.gridImage.CheckIfNeedsToLoad();
    }

    public bool IsImmuneToOverallRotations
    {
        get { return this.gridImage.IsImmuneToOverallRotations; }
        set { this.gridImage.IsImmuneToOverallRotations = value; }
    }

    public bool IsTextureReady
    {
        get { return this.gridImage.IsTextureReady; }
    }

    public bool ShouldSkipSortingBasedOnShader
    {
        get { return this.gridImage.ShouldSkipSortingBasedOnShader; }
        set { this.gridImage.ShouldSkipSortingBasedOnShader = value; }
    }

    public bool ShouldInvertSortingBasedOnDrawOrder
    {
        get { return this.gridImage.ShouldInvertSortingBasedOnDrawOrder; }
        set { this.gridImage.ShouldInvertSortingBasedOnDrawOrder = value; }
    }

    public int SpriteWidth
    {
        get { return this.spriteImageSize; }
    }

    public int SpriteHalfWidth
    {
        get { return this.spriteImageSize >> 1; }
    }

    public int SpriteHeight
    {
        get { return this.spriteImageSize; }
    }

    public int SpriteHalfHeight
    {
        get { return this.spriteImageSize >> 1; }
    }

    public string ImageDisplayName
    {
        get { return this.gridImage.ImageDisplayName + "[" + this.index + "]"; }
    }

    public void TryToRepairMissingTexture()
    {
        this.gridImage.TryToRepairMissingTexture();
    }

    public void UnloadTexture()
    {
        this.gridImage.UnloadTexture();
    }

    public TextureWrapMode WrapMode
    {
        get { return this.gridImage.WrapMode; }
    }

    public bool UseTextureScale
    {
        get { return this.gridImage.UseTextureScale; }
    }

    public float TextureScale
    {
        get { return this.gridImage.TextureScale; }
        set { this.gridImage.TextureScale = value; }
    }
    #endregion
}
