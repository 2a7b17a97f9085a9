/*
 * Stores a grid cell's text or images, sizes the cell against its column and row limits, answers
 * clicks and mouseover, and draws the content. Every change that affects size sets the owning
 * grid's NeedsSizeRecheck. The grid then calls RecalculateSize, which stores the wrapped text or a
 * rectangle for each image, relative to the cell. The row then writes LastAdjustedRect and calls
 * Render, which places that stored layout inside the rect. OnInput is reached only for cells that
 * the row drew in full and that are under the pointer.
 */
using System.Collections.Generic;
using UnityEngine;

/// Represents a cell in a given grid - you add them to rows, for each column in the grid
public class ZenmevelGridCell
{
    #region private vars
    /// <summary>
    /// Holds the text with the line breaks added by the word-wrap measure in RecalculateSize.
    /// originalText keeps the unwrapped text that Text returns and compares against.
    /// </summary>
    private string wrappedText = "";
    private string originalText = "";

    /// Since it's images, multiple would work - but because putting column spans in here is problematic, and wrapping text to go side by side is problematic,
    /// it's not really worth supporting in the first place. Just use it to display multiple ranks of an item or something like that.
    private List<IGameImage> images = null;
    public IGameImage GetImage(int ImageIndex) { return images[ImageIndex]; }
    public int GetImageCount() { if ( images == null ) return 0; else return this.images.Count; }
    /// <summary>
    /// CheckIfNeedsToLoad is called before storing the image. The list is created on first use, so
    /// a cell with no images keeps a null list and GetImageCount returns 0.
    /// </summary>
    public void AddImage(IGameImage Image)
    {
        Image.CheckIfNeedsToLoad();
        if (this.images == null)
            this.images = new List<IGameImage>();
        this.images.Add(Image);
        this.Table.NeedsSizeRecheck = true;
    }
    /// <summary>
    /// Leaves the list allocated for reuse. When no image was ever added it returns without
    /// flagging a size recheck.
    /// </summary>
    public void ClearImages()
    {
        if ( this.images == null )
            return;
        this.images.Clear();
        this.Table.NeedsSizeRecheck = true;
    }

    /// <summary>
    /// The 300 by 50 defaults only hold until the first RecalculateSize, which always overwrites
    /// both values.
    /// </summary>
    private int effectiveWidth = 300;
    public int EffectiveWidth { get { return this.effectiveWidth; } }
    private int effectiveHeight = 50;
    public int EffectiveHeight { get { return this.effectiveHeight; } }
    /// <summary>
    /// Written by the row's Render on each pass and read by the row's OnInput, so only cells drawn
    /// in full can be hit.
    /// </summary>
    public bool LastDidRender = false; //good for optimization
    
    /// Allows you to adjust the text height; I added it to accomodate the sim log, but it could also be useful for users who might be using a font with odd vertical spacing/padding
    public int TextOffsetY = 0;
    #endregion

    /// <summary>
    /// The owning grid. Every size-affecting setter and constructor here sets its NeedsSizeRecheck
    /// flag.
    /// </summary>
    public readonly ZenmevelGrid Table;
    public Rect LastAdjustedRect;


    /// <summary>
    /// Setting the same value does nothing. A real change resets the wrapped copy to the raw text
    /// until the next size pass wraps it again. A null value makes RecalculateSize skip the text
    /// branch.
    /// </summary>
    public string Text { get { return originalText; } set {
        if (this.originalText != value)
        {
            this.Table.NeedsSizeRecheck = true;
            this.originalText = value;
            this.wrappedText = value;
        }
    } }
    public Color BackgroundColor = Color.blue;
    public Color ForegoundColor = Color.white;
    public bool CenterOnEntireRow = false;
    public ZenmevelButtonClickDelegate ClickDelegate = null;
    public ZenmevelControlMouseoverDelegate MouseoverDelegate = null;
    public bool ShouldDrawAsButton = false;

    private BitmapFontType fontType = BitmapFontType.ZektonWhiteBold;
    private float fontSize = 13f;

    public ZenmevelGridCell( ZenmevelGrid Table, string Text, BitmapFontType FontType, float FontSize )
    {
        this.Table = Table;
        this.Text = Text;
        this.fontType = FontType;
        this.fontSize = FontSize;
        this.Table.NeedsSizeRecheck = true;
    }

    /// <summary>
    /// Takes the font and size from the grid's bold or normal defaults, as read at construction
    /// time.
    /// </summary>
    public ZenmevelGridCell( ZenmevelGrid Table, string Text, bool IsBold )
    {
        this.Table = Table;
        this.Text = Text;
        if (IsBold)
            this.fontType = this.Table.FontBold;
        else
            this.fontType = this.Table.FontNormal;

        if ( IsBold )
            this.fontSize = this.Table.FontBoldCharacterSize;
        else
            this.fontSize = this.Table.FontNormalCharacterSize;
    this.Table.NeedsSizeRecheck = true;
    }

    /// <summary>
    /// A null image gives an empty cell that sizes to its margins and the column and row minimums.
    /// </summary>
    public ZenmevelGridCell( ZenmevelGrid Table, IGameImage Image )
    {
        this.Table = Table;
        if (Image != null)
            AddImage(Image);
        this.Table.NeedsSizeRecheck = true;
    }

    /// <summary>
    /// Each image's position relative to the cell's top-left, filled by RecalculateSize and read by
    /// Render by image index.
    /// </summary>
    private List<Rect> imageRectangles = null;
    private int calculatedTextOffsetXForCenterOnEntireRow = 0;

    public BitmapFontType GetFont() { return fontType; }
    public float GetFontCharacterSize() { return fontSize; }

    /// <summary>
    /// Starts from 4 by 4 for the margins. Example with MaximumWidth 40 and three 16x16 images:
    /// image 0 gets x 0, y 4 and runningWidth 17. Image 1 fits (17+1+16=34) and gets x 17, with
    /// runningWidth 34. Image 2 would reach 51, so it wraps: width becomes 34, height 4+16+1=21,
    /// and it lands at x 0, y 21. The final height is 21+16+1=38.
    /// </summary>
    public void RecalculateSize( int RowIndex, int ColumnIndex )
    {
        effectiveWidth = 4; //NOTE: account for the grid margines
        effectiveHeight = 4;
        ZenmevelGridColumnDefinition column = Table.ColumnDefinitions[ColumnIndex];
        ZenmevelGridRow row = Table.Rows[RowIndex];
        
        // When any image exists, size comes only from the image layout, and the text is not
        // measured.
        if ( this.images != null && images.Count > 0 )
        {
            if ( this.imageRectangles == null )
                this.imageRectangles = new List<Rect>();
            else
                this.imageRectangles.Clear();
            int runningWidth = 0; //we don't start it at 1 so we don't end up with needless blank space in the table
            int highestHeightInThisRow = 0;
            Rect imageRect = new Rect();
            for ( int i = 0; i < images.Count; i++ )
            {
                IGameImage image = images[i];
                imageRect.width = image.SpriteWidth;
                imageRect.height = image.SpriteHeight;
                if (runningWidth != 0 && runningWidth + 1 + image.SpriteWidth > column.MaximumWidth)
                {
                    if (effectiveWidth < runningWidth)
                        effectiveWidth = runningWidth;
                    effectiveHeight += highestHeightInThisRow + ZenmevelGrid.GRID_ROW_DIVIDER_WIDTH;
                    runningWidth = 0;
                    highestHeightInThisRow = 0;
                    // The image that caused the wrap starts the new line at x 0 and is counted in
                    // that line's width and height.
                    imageRect.x = runningWidth;
                    imageRect.y = effectiveHeight;
                    runningWidth += image.SpriteWidth + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;
                    highestHeightInThisRow = image.SpriteHeight;
                }
                else
                {
                    imageRect.x = runningWidth;
                    imageRect.y = effectiveHeight;
                    runningWidth += image.SpriteWidth + ZenmevelGrid.GRID_COLUMN_DIVIDER_WIDTH;
                    if (highestHeightInThisRow < image.SpriteHeight)
                        highestHeightInThisRow = image.SpriteHeight;
                }
                this.imageRectangles.Add(imageRect);
            }

            if (effectiveWidth < runningWidth)
                effectiveWidth = runningWidth;
            if (highestHeightInThisRow != 0)
                this.effectiveHeight += highestHeightInThisRow + ZenmevelGrid.GRID_ROW_DIVIDER_WIDTH;

            //NOTE: This isn't exactly going to have the same results as the text wrap method, so we'll have some small amount of formatting inconsistency between platforms until I get around to refactoring all the text sizing stuff
        }
        else if ( originalText != null )
        {
            this.wrappedText = originalText;
            // Wraps against MaximumWidth plus AddedWidthForTextWrapping, then caps the measured
            // width back to MaximumWidth just below.
            ZenmevelSize newSize = ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer(ref this.wrappedText, GetFont(), GetFontCharacterSize(), column.MaximumWidth + column.AddedWidthForTextWrapping);

            effectiveWidth = newSize.Width;
            effectiveHeight = newSize.Height;

            if (effectiveWidth > column.MaximumWidth)
                effectiveWidth = column.MaximumWidth;

            // Clickable cells grow by 8 in each direction. The clamps at the end can cut this
            // back, for example 200+8 at a 200 maximum stays 200.
            if (this.ClickDelegate != null)
            {
                effectiveWidth += 8;
                effectiveHeight += 8;
            }


            // Resets wrappedText to the raw text, so this cell draws on one line. It is centred
            // across the grid's childBounds width: a width of 600 with 200-wide text gives an
            // offset of 200.
            if ( CenterOnEntireRow )
            {
                this.wrappedText = originalText;
                newSize = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(this.wrappedText, GetFont(), GetFontCharacterSize());
                this.calculatedTextOffsetXForCenterOnEntireRow = Mathf.RoundToInt((this.Table.childBounds.width - newSize.Width) / 2f  );
            }
        }
        

        // Minimum is applied before maximum for both width and height, so a maximum smaller than
        // the minimum wins.
        if ( effectiveWidth < column.MinimumWidth )
            effectiveWidth = column.MinimumWidth;
        if ( effectiveWidth > column.MaximumWidth )
            effectiveWidth = column.MaximumWidth;
        if ( effectiveHeight < row.MinimumHeight )
            effectiveHeight = row.MinimumHeight;
        if ( effectiveHeight > row.MaximumHeight )
            effectiveHeight = row.MaximumHeight;
    }

    /// <summary>
    /// Latches after a press so one mouse-down fires the delegate once. It is cleared only by a
    /// mouse-up seen here, and the row calls here only while the pointer is over this cell.
    /// </summary>
    private bool IsMouseDown = false;

    public void OnInput(int RowIndex, int ColumnIndex)
    {
        if ( this.ClickDelegate != null || this.Table.OverallClickDelegate != null )
        {
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse && ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown && !IsMouseDown)
            {
                // Consumes the mouse-down so later input handlers in the same pass do not also act
                // on it.
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
                IsMouseDown = true;
                // The cell's own click delegate takes priority over the grid-wide one.
                if ( this.ClickDelegate != null )
                    this.ClickDelegate( false );
                else if ( this.Table.OverallClickDelegate != null )
                    this.Table.OverallClickDelegate( RowIndex, ColumnIndex );
            }
        }
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp )
        {
            if ( this.IsMouseDown )
                this.IsMouseDown = false;
        }
        // Runs on every input pass in which the pointer is over the cell, not just on entry.
        if ( this.MouseoverDelegate != null )
            this.MouseoverDelegate();
    }

    public void Render(UnityRenderer R, int RowIndex, int ColumnIndex, DrawLayer DrawLayer, Color DrawColor)
    {
        if (!string.IsNullOrEmpty(wrappedText))
        {
            BitmapFontType font = GetFont();
            float size = GetFontCharacterSize();

            // Measures the already wrapped text with the renderer, so the cell's clamped size does
            // not affect placement.
            ZenmevelSize actualSize = R.MeasureSpriteText(this.wrappedText, font, size);

            int drawX = 0;
            int drawY = 0;

            TextAlign align = Table.ColumnDefinitions[ColumnIndex].Alignment;

            // Centres vertically. Horizontal position follows the column alignment; for example,
            // Right with x 100, width 80 and text 50 gives drawX 130.
            drawY = (int)Mathf.Round(LastAdjustedRect.y + ((LastAdjustedRect.height - actualSize.Height) / 2));
    
            switch (align)
            {
                case TextAlign.Right:
                    drawX = (int)Mathf.Round(this.LastAdjustedRect.x + (LastAdjustedRect.width - actualSize.Width));
                    break;
                case TextAlign.Left:
                    drawX = (int)Mathf.Round(this.LastAdjustedRect.x);
                    break;
                case TextAlign.Center:
                default:
                    drawX = (int)Mathf.Round(this.LastAdjustedRect.x + ((LastAdjustedRect.width - actualSize.Width) / 2));
                    break;
            }

            // Text wider or taller than the cell would start before its left or top edge, so it is
            // pinned to that edge instead.
            if (drawX < LastAdjustedRect.x)
                drawX = (int)Mathf.Round(this.LastAdjustedRect.x);
            if (drawY < LastAdjustedRect.y)
                drawY = (int)Mathf.Round(this.LastAdjustedRect.y);

            // Overrides alignment and the left clamp with the offset computed during sizing.
            if ( this.CenterOnEntireRow )
                drawX = (int)Mathf.Round(this.LastAdjustedRect.x + calculatedTextOffsetXForCenterOnEntireRow);

            // Applied after clamping, so a negative offset can place text above the cell's top
            // edge.
            drawY += TextOffsetY;
            
            // The button backdrop shares the text's layer and is issued before the text.
            if ( this.ShouldDrawAsButton && !this.Table.SkipActualDrawing )
                R.Draw9PartSprite( Game.defButton, Mathf.RoundToInt(this.LastAdjustedRect.x), Mathf.RoundToInt(LastAdjustedRect.y), Mathf.RoundToInt(LastAdjustedRect.width), Mathf.RoundToInt(LastAdjustedRect.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer );

            if (!this.Table.SkipActualDrawing)
                R.DrawSpriteText(wrappedText, drawX, drawY, size, ForegoundColor*DrawColor, font, DrawIn.ScreenUnits, DrawLayer);
        }
        else if (images != null && images.Count>0)
        {
            if ( this.imageRectangles == null )
                this.imageRectangles = new List<Rect>();

            Rect imageRect;
            // Width of the laid-out images alone, without the cell's margins or column minimum.
            float imagesWidth = 0;
            foreach ( Rect laidOut in imageRectangles )
                if ( imagesWidth < laidOut.xMax )
                    imagesWidth = laidOut.xMax;
            for ( int i = 0; i < images.Count; i++ )
            {
                IGameImage image = images[i];
                // Images for which CheckIfNeedsToLoad returns true are skipped on this pass.
                if (!image.CheckIfNeedsToLoad())
                {
                    imageRect = imageRectangles[i];
                    // Left alignment keeps the layout x. Centre with cell width 80 and images
                    // width 34 shifts each image by 23.
                    switch (Table.ColumnDefinitions[ColumnIndex].Alignment)
                    {
                        case TextAlign.Right:
                            // Right and centre alignment shift the laid-out images by the space
                            // left in the cell, keeping each image's x from layout.
                            imageRect.x = (int)Mathf.Round(imageRect.x + LastAdjustedRect.width - imagesWidth);
                            break;
                        case TextAlign.Center:
                            imageRect.x = (int)Mathf.Round(imageRect.x + (LastAdjustedRect.width - imagesWidth) / 2);
                            break;
                    }

                    // The layout y already includes the 4-pixel top margin from sizing.
                    if ( !this.Table.SkipActualDrawing )
                        R.DrawImage( image, Mathf.RoundToInt(LastAdjustedRect.x + imageRect.x), Mathf.RoundToInt(LastAdjustedRect.y + imageRect.y), DrawColor, ShaderType.NormalImmuneToDiffuseOffsets, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer);
                }
            }
        }
    }
}
