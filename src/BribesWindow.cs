/*
 * Shows a popup listing the bribe items the player holds that work on one alien, and queues a
 * Bribe ability when a line is clicked. Show needs a docked home fleet and an alien; it builds the
 * controls on first use and fills the list through PopulateData. PopulateData runs again when
 * ability processing reports a change. The window stays hidden on any frame with no docked node.
 * Closing it by key, by close button or by clicking outside its centred 1024x720 area reopens the
 * politics window it sits over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BribesWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Single shared instance; the constructor is private, so every caller goes through this field.
	/// </summary>
	public static BribesWindow Instance = new BribesWindow();

	private ZenmevelLabel TargetNameLabel = null;

	private ZenmevelButtonTextlineSet UsableBribeItems = null;

	/// <summary>
	/// The alien the list is built for. Show sets it and new-game reinitialisation clears it, and
	/// the click handler ignores clicks while it is null.
	/// </summary>
	private Alien RelatedAlien = null;

	private BribesWindow()
	{
		this.AllowsDragging = false;
		this.DrawLayer = global::DrawLayer.PreGUI_LowestWorldMapPopups;
		this.OverrideBackgroundStyle = Game.defPanelTextWhite;
		this.ToolbarTextCharacterSize = 14f;
		this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
		this.ShouldDrawUnderlyingBox = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
		this.RelatedAlien = null;
	}

	protected override void SubclassInit()
	{
		this.TargetNameLabel = this.AddLabel(300, 20, "", BitmapFontType.EarthADGradientColored, 17f);
		// Click handler: the bribe type travels in OriginPoint.X as its enum ordinal and the alien
		// in TargetPoint.X as its primary key, so whatever processes the Bribe ability must read
		// them back from those fields.
		this.UsableBribeItems = this.AddButtonTextlineSet(700, 500 - 40, null, delegate(TextLine Item, bool Dummy1, bool Dummy2)
		{
			if (Item.Tag == null || !(Item.Tag is BribeType))
			{
				return;
			}

			if (this.RelatedAlien == null)
			{
				return;
			}

			BribeType bribeTypeClicked = (BribeType)Item.Tag;
			QueuedAbilityUse qau = QueuedAbilityUse.Create(AbilityType.Bribe);
			qau.OriginPoint.X = (int)bribeTypeClicked;
			qau.TargetPoint.X = this.RelatedAlien.PrimaryKeyID;
			Game.Instance.QueueAbilityUse(qau);
		});

		// The tooltip joins the bribe's general description with the concrete effects it would
		// have on the current alien at the fleet's docked node.
		this.UsableBribeItems.SetItemMouseoverDelegate(delegate(TextLine Item)
		{
			if (Item.Tag == null || !(Item.Tag is BribeType))
			{
				return;
			}

			BribeType bribeTypeClicked = (BribeType)Item.Tag;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(bribeTypeClicked.GetData().GeneralizedDescription + "\n\n" + Language.Current.GetValue("BribeConcreteEffects") + "\n" + bribeTypeClicked.GetData().DoBribeEffects(this.RelatedAlien, World.Instance.GetHomeFleetDockedNode(true, false), true), TooltipLinePriorityType.Normal);
		});
		this.UsableBribeItems.CenterTextHorizontally = false;
		this.UsableBribeItems.SpacingBetweenItems = 5;

		this.SetFromControls();

		this.CenterWindow();
	}

	public void Close()
	{
		// Only a window that was visible hands control back to the politics window, so a repeated
		// Close does not reopen it.
		if (this.ShouldBeDrawnNextGUIFrame)
		{
			PoliticsWindow.Instance.Show();
		}
		this.ShouldBeDrawnNextGUIFrame = false;
		this.ReinitializeForNewGame();
	}

	protected override bool SubclassPreRender()
	{
		MetaMapNode node = World.Instance.GetHomeFleetDockedNode(true, false);
		// Returning false keeps the window from drawing on any frame where the home fleet is not
		// docked, even after Show succeeded.
		if (node == null)
		{
			return false; // don't draw this window at all
		}

		// Recentred before each draw rather than once, so the position follows the current screen
		// size.
		this.CenterWindow();
		return base.SubclassPreRender();
	}

	public void Show(Alien RelatedAlien)
	{
		// Controls are built on first use, so Show works without any separate setup call.
		if (!this.HasInitialized)
		{
			this.Init();
		}

		MetaMapNode node = World.Instance.GetHomeFleetDockedNode(true, false);
		if (node == null)
		{
			return; // don't show it at all
		}
		if (RelatedAlien == null)
		{
			return; // don't show it at all
		}
		this.RelatedAlien = RelatedAlien;

		this.PopulateData();

		this.ShouldBeDrawnNextGUIFrame = true;
	}

	private void PopulateData()
	{
		if (RelatedAlien == null)
		{
			return; // nothing to do
		}
		MetaMapNode node = World.Instance.GetHomeFleetDockedNode(true, false);
		if (node == null)
		{
			return; // nothing to do
		}
		RaceState raceState = node.Owner.State;



		this.TargetNameLabel.SetText(string.Format(Language.Current.GetValue("BribesWindow_Target"), this.RelatedAlien.Name));

		this.UsableBribeItems.ClearItems();

		List<BribeType> types = new List<BribeType>();

		// Scans enum values from RoboticPersonalAssistant up to, but not including, Length. It
		// keeps only types the player owns at least one of and whose effectiveness against this
		// alien's race is above zero.
		for (int i = (int)BribeType.RoboticPersonalAssistant; i < (int)BribeType.Length; i++)
		{
			if (World.Instance.PlayerBribeItems[(BribeType)i] <= 0)
			{
				continue;
			}
			if (((BribeType)i).GetData().Effectiveness[this.RelatedAlien.Race] <= 0)
			{
				continue;
			}

			types.Add((BribeType)i);
		}

		// Highest effectiveness first, with ties ordered by name ascending; for example, types
		// with effectiveness 2, 5 and 5 come out as the two 5s alphabetically, then the 2.
		types.Sort((BribeType Left, BribeType Right) =>
		{
			int val = Right.GetData().Effectiveness[this.RelatedAlien.Race].CompareTo(Left.GetData().Effectiveness[this.RelatedAlien.Race]);
			if (val != 0)
			{
				return val;
			}
			val = Left.GetData().Name.CompareTo(Right.GetData().Name);
			return val;
		});

		for (int i = 0; i < types.Count; i++)
		{
			// Each line's tag is the bribe type itself, which is what the click and mouseover
			// handlers test for and cast back.
			this.UsableBribeItems.AddItem(new TextLine(string.Format(Language.Current.GetValue("BribeLineItem"), types[i].GetData().Name, types[i].GetData().Effectiveness[this.RelatedAlien.Race], World.Instance.PlayerBribeItems[types[i]]), BitmapFontType.ZektonWhiteBoldForParagraphs, 13f, ColorMath.White, types[i]));
		}
	}

	/// <summary>
	/// Rebuilds the whole list so its entries and counts reflect any change made while abilities
	/// were processed.
	/// </summary>
	public void HandleNotificationOfChangeFromAbilityProcessing()
	{
		this.PopulateData();
	}

	protected override bool CustomHandleKeyboard(KeyBind Bind)
	{
		switch (Bind)
		{
			case KeyBind.Cancel:
				{
					this.Close();
					return true;
				}
		}

		return false;
	}

	public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
	{
		return PoliticsWindow.Instance.DoBlockingWindowNonGUIRenderLogic(R);
	}

	public override void DoNonGUIRenderStuff(UnityRenderer R)
	{
		ZenmevelPoint corner9_Outer = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer(0, 0);
		// Backdrop alpha is 0.5 plus half of Game.BackgroundAlpha, so a value of 0 gives 0.5 and a
		// value of 1 gives full opacity.
		R.DrawImage(Game.imgBoundingBox, corner9_Outer.X, corner9_Outer.Y, ColorMath.FromAlphaAndColor(ColorMath.White, 0.5f + Game.BackgroundAlpha / 2f), ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, global::DrawLayer.PreGUI_FreestandingStuffUnsorted);

		ZenmevelPoint Title = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 15);
		R.DrawSpriteTextAutosized(Language.Current.GetValue("BribesWindow_Header"), Title.X, Title.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradient, 20f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, global::DrawLayer.GUI_LowestFreestandingStuffUnsorted);

		ZenmevelPoint corner9 = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
		Game.Instance.EnableStandardCloseButton(R, corner9.X, corner9.Y, delegate(ZenmevelMouseInput input)
		{
			Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
			if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
			{
				this.Close();
				return true;
			}

			return true;
		}, delegate(ZenmevelMouseInput input)
		{
			if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
			{
				// Tests the click against a 1024x720 box centred on the screen. On a 1920-wide
				// display, a click at X 100 lies 860 from the centre, which is past 512, so the
				// window closes; a click inside the box leaves it open. Both delegates return true
				// on every path.
				int withinX = Mathf.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
				if (withinX > 512)
				{
					this.Close();
					return true;
				}
				int yangle = Mathf.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
				if (yangle > 720 / 2)
				{
					this.Close();
					return true;
				}
			}

			return true;
		});

		ZenmevelPoint Note = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 720 - 30);
		R.DrawSpriteTextAutosized(Language.Current.GetValue("BribesWindow_Note"), Note.X, Note.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.ZektonWhiteBold, 13f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, global::DrawLayer.GUI_LowestFreestandingStuffUnsorted);
	}
}
