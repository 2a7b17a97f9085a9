/*
 * Builds a centred menu with two buttons that open the direct-connect or LAN-search windows and a
 * Cancel button that returns to the main menu. Switching windows hides this one and sets the
 * target's ShouldBeDrawnNextGUIFrame. Both connect buttons show a popup instead while trial mode
 * is effective.
 */
using UnityEngine;

public class MultiplayerWindow : AbstractZenmevelWindow
{
	public static MultiplayerWindow Instance = new MultiplayerWindow();

	MultiplayerWindow()
	{
		AllowsDragging = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
	}

	protected override void SubclassInit()
	{
		ToolbarText = Language.Current.GetValue("MainMen_btnMultiPlayer");

		int width = 300;
		int height = 60;

		AddButton(width, height, Language.Current.GetValue("MainMen_btnMultiPlayerServerDirectConnect"), BitmapFontType.ZektonWhiteBold, delegate (bool a)
		{
			// In trial mode this window stays open behind the popup, and no other window is
			// opened.
			if (Game.Instance.IsTrialModeEffective)
				Popup.Instance.Show(Language.Current.GetValue("NoMultiplayerInTrialMode_Header"), Language.Current.GetValue("NoMultiplayerInTrialMode_Explanation"), false, OptOutType.None);
			else
			{
				ShouldBeDrawnNextGUIFrame = false;

				DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
			}
		});

		AddButton(width, height, Language.Current.GetValue("MainMen_btnMultiPlayerServerOnLAN"), BitmapFontType.ZektonWhiteBold, delegate (bool a)
		{
			if (Game.Instance.IsTrialModeEffective)
				Popup.Instance.Show(Language.Current.GetValue("NoMultiplayerInTrialMode_Header"), Language.Current.GetValue("NoMultiplayerInTrialMode_Explanation"), false, OptOutType.None);
			else
			{
				ShouldBeDrawnNextGUIFrame = false;

				FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
			}
		});

		AddButton(width, height, Language.Current.GetValue("Cancel"), BitmapFontType.ZektonWhiteBold, delegate (bool a)
		{
			ShouldBeDrawnNextGUIFrame = false;

			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		});

		SetFromControls();
	}

	protected override bool SubclassPreRender()
	{
		CenterWindow();
		return true;
	}
}
