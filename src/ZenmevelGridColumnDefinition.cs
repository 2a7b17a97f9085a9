/// This one is pretty simple - it just has some sizing, plus a variance
/// If the effective content is greater than the maximum width, it will wrap for text content,
/// or do a new line for image content
public class ZenmevelGridColumnDefinition
{
    public readonly ZenmevelGrid Table;
    public readonly int ColumnIndex;

    public int MinimumWidth { get { return this.minimumWidth; } set 
        {
            if (this.minimumWidth == value)
                return;
            this.Table.NeedsSizeRecheck = true;
            this.minimumWidth = value;
        } }

    public int MaximumWidth { get { return this.maximumWidth; } set
        { 
            if (this.maximumWidth == value)
                return;
            this.Table.NeedsSizeRecheck = true;
            this.maximumWidth = value;
        } }
    public TextAlign Alignment = TextAlign.Center;
    private int minimumWidth = 0;
    private int maximumWidth = 0;
    /// To be used when you want to have a column that's set to a specific max width in 100% mode, and still be able to text wrap it
    /// in less than 100% mode
    public int AddedWidthForTextWrapping = 0;
    public int PaddingWidth { get { return this.paddingWidth; } set 
        {
            if (this.paddingWidth == value)
                return;
            this.Table.NeedsSizeRecheck = true;
            this.paddingWidth = value;
        } }
    private int paddingWidth = 0;
    public int EffectiveWidth { get { return this.effectiveWidth; } }
    private int effectiveWidth = 0;
    public ZenmevelGridColumnDefinition( int ColumnIndex, ZenmevelGrid Table )
    {
        this.Table = Table;
        this.ColumnIndex = ColumnIndex;
    }

    /// <summary>
    /// Width is the widest existing cell in this column, raised to the minimum, then padding is
    /// added, then it is capped at the maximum. For example, widest cell 80, minimum 100, padding
    /// 10 and maximum 105 gives 105.
    /// </summary>
    public void RecalculateSizes()
    {
        effectiveWidth = 0;
        for ( int rowIndex = 0; rowIndex < Table.Rows.Count; rowIndex++ )
        {
            ZenmevelGridRow row = Table.Rows[rowIndex];
            if ( row.Cells.Count > ColumnIndex )
            {
                ZenmevelGridCell cell = row.Cells[ColumnIndex];
                if ( effectiveWidth < cell.EffectiveWidth )
                    effectiveWidth = cell.EffectiveWidth;
            }
        }
        if ( effectiveWidth < minimumWidth )
            effectiveWidth = minimumWidth;
        effectiveWidth += paddingWidth;
        // The cap comes after padding, so padding can be cut off. A maximum of 0, the default,
        // forces the width to 0 whatever the content.
        if ( effectiveWidth > maximumWidth )
            effectiveWidth = maximumWidth;
    }
}
