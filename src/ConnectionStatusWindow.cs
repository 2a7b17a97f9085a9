/*
 * Shows a modal popup with a status message and a Cancel button while a connection is in progress.
 * SetStatus stores the text and makes the window visible. The text is copied into the label at the
 * next pre-render, then the stored text is cleared. Cancel closes the window and, if the game is
 * still at GameStart, shuts down the network client and reopens the main menu.
 */
using UnityEngine;

public class ConnectionStatusWindow : AbstractZenmevelWindow
{
	public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

	ZenmevelLabel statusLabel = null;

	string statusText = "";

	ConnectionStatusWindow()
	{
		IsPopupAndShouldPreventOtherInput = true;
		IsPaletteStyleWindow = true;
		IsInterruptWindow = true;
		ShouldDrawUnderlyingDarkness = true;
		ShouldDrawUnderlyingBox = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

	public void SetStatus(string StatusText)
	{
		// Status updates are dropped entirely while the loading window is visible, so this window
		// cannot appear over it.
		if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame == true)
			return;

		if (this.ShouldBeDrawnNextGUIFrame == false)
			ShouldBeDrawnNextGUIFrame = true;
		
		statusText = StatusText;
	}

	protected override void SubclassInit()
	{
		statusLabel = AddLabel(400, 120, Language.Current.GetValue("Connecting"), BitmapFontType.ZektonWhiteBold, 14f);
		statusLabel.InnerColor = ColorMath.White;

		AddButton(400, 52, Language.Current.GetValue("Cancel"), delegate (bool a)
		{
			Close(true);
		});

		SetFromControls();
	}

	protected override bool SubclassPreRender()
	{
		// An empty statusText means nothing is pending, so passing "" to SetStatus never clears
		// the label.
		if (statusLabel != null && statusText != "")
		{
			statusLabel.SetText(statusText);
			statusText = "";
		}
		CenterWindow();
		return true;
	}

	public void Close(bool ShutDownClientWrapperIfStillInGameStart)
	{
		ShouldBeDrawnNextGUIFrame = false;

		// Outside GameStart the connection is left running and only the window is hidden.
		if (ShutDownClientWrapperIfStillInGameStart && Game.Instance.RunStatus == RunStatus.GameStart)
		{
			NetworkClientWrapper.Instance.ShutDown(false);
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		}
	}
}
