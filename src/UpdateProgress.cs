/*
 * A shared progress window for downloading update packages, which reads its counts from the queues
 * and the current request held on Game.Instance. Each frame SubclassPreRender rebuilds the
 * two-line status text and re-centres the window. Its Cancel button empties both queues, marks the
 * update as canceled, disposes any request in flight and hides the window.
 */
using UnityEngine;

public class UpdateProgress : AbstractZenmevelWindow
{
    #region data

    public static UpdateProgress Instance = new UpdateProgress();

    private ZenmevelLabel label;
    private ZenmevelButton btnCancel;
    /// <summary>
    /// Last text given to the label, so that SetText runs only when the status changes.
    /// </summary>
    private string lastLabelText = "";

    private UpdateProgress()
    {
        this.AllowsDragging = false;
    }
    #endregion

    protected override void SubclassReinitializeForNewGame()
    {
    }
		protected override void SubclassInit()
    {
        this.label = base.AddLabel( 450, 75, "", BitmapFontType.ZektonWhiteBoldForParagraphsTight, 12f );

        this.CanBeAutoClosed = false;
        this.btnCancel = base.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), delegate( bool A )
        {
            Game.Instance.UpdatesToDownload.Clear();
            Game.Instance.DownloadedUpdates.Clear();
            Game.Instance.HasCanceledUpdate = true;
            // The null check covers cancelling between downloads, when no request is in flight.
            // Setting the field to null afterwards stops SubclassPreRender from reading progress
            // from a disposed request.
            if ( Game.Instance.UpdateWWW != null )
            {
                Game.Instance.UpdateWWW.Dispose();
                Game.Instance.UpdateWWW = null;
            }
            this.ShouldBeDrawnNextGUIFrame = false;
        } );

        this.SetFromControls();
        this.CenterWindow();
    }
		protected override void SubclassPreShow()
    {
        this.label.SetText( "", BitmapFontType.ZektonWhiteSmall, 14f );
        this.btnCancel.childBounds.y = this.label.childBounds.yMax + 10;
        this.btnCancel.childBounds.x = this.label.childBounds.x;
        this.SetFromControls();
        // Centres the button horizontally: a window 480 wide with a 200-wide button gives x = 140.
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnCancel.childBounds.width ) / 2f;
    }
		protected override bool SubclassPreRender()
    {
        // Counts finished, in-flight and queued packages: 3 done, one downloading and 2 waiting
        // shows "3 / 6".
        int TotalDownloadCount = Game.Instance.DownloadedUpdates.Count + ( Game.Instance.UpdateWWW == null ? 0 : 1 ) + Game.Instance.UpdatesToDownload.Count;
        string content = Language.Current.GetValue( "UpdatePackages" ) +
            Game.Instance.DownloadedUpdates.Count + " / " + TotalDownloadCount + "\n"
            + Language.Current.GetValue( "UpdatePackageDownload" ) + ( ( Game.Instance.UpdateWWW == null ) ? "" : ( Game.Instance.UpdateWWW.progress * 100f ).ToString( "##0" ) + "%" );

        if( this.lastLabelText != content )
        {
            this.lastLabelText = content;
            this.label.SetText( content, BitmapFontType.ZektonWhiteSmall, 14f );
        }

        this.CenterWindow();
        return true;
    }
}
//end of file
