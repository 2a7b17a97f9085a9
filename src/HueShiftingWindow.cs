/// <summary>
/// A single shared window that is shown only while Game.Instance.InHueShiftingMode is on, and
/// previews a typed hue value on one ship image. SubclassInit builds a textbox holding the hue, a
/// label that echoes the textbox text each frame, and a Close button that clears the mode flag,
/// which hides the window on the next pre-GUI pass. Outside the GUI pass, the textbox text is
/// parsed and the ship image is drawn with the HSV shader at screen position 100, 100.
/// </summary>
public class HueShiftingWindow : AbstractZenmevelWindow
{
    public static HueShiftingWindow Instance = new HueShiftingWindow();

    ZenmevelTextbox HueTextbox = null;
    ZenmevelLabel HueLabel = null;
    ZenmevelButton CloseButton = null;

    private HueShiftingWindow()
    {
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        CanBeAutoClosed = false;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ShouldDrawUnderlyingBox = true;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        KerningAdjustNextRowOfControlsYMin( 400 );
        HueTextbox = AddTextbox( 200, 26, "0.99" );
        HueTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        HueLabel = AddLabel( 200, 20, "" );
        CloseButton = AddButton( 100, 26, "Close", delegate( bool a ) { Game.Instance.InHueShiftingMode = false; } );

        SetFromControls();
        SetWidth( 800 );
        CenterWindow();
    }

    public override void PerformPreGUILogic()
    {
        ShouldBeDrawnNextGUIFrame = Game.Instance.InHueShiftingMode;
    }

    protected override bool SubclassPreRender()
    {
        HueLabel.SetText( HueTextbox.GetText() );
        return base.SubclassPreRender();
    }

    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // The textbox is only created in SubclassInit, so nothing is drawn until initialization
        // has run.
        if ( !HasInitialized )
            return;
        ZenmevelPoint P = ZenmevelPoint.ZeroZeroPoint;
        P.X = 100;
        P.Y = 100;
        IGameImage Image = ShipTypeData.Lookup[7].UnlitImage;
        float H = 0;
        // Text that does not parse, including an empty box, gives a hue shift of 0.
        if ( !float.TryParse( HueTextbox.GetText(), out H ) )
            H = 0;
        // Assigned on the renderer just before the HSV-shaded DrawImage call below.
        R.NextHueShift = H;
        R.DrawImage( Image, P.X, P.Y, ColorMath.White, ShaderType.HSV, 0, 0, true, false, false, DrawFrom.UpperLeftScreen, this.DrawLayer );
    }
}
