public partial class Game {
	private sealed partial class TechnologyButtonHandler {
		/// <summary>
		/// Screen coordinates used as the bottom-left anchor for the tooltip line that
		/// OnTechnologyButton adds.
		/// </summary>
		public int tooltipX;
		public int tooltipY;

		/// <summary>
		/// Runs for each mouse event over the button. It marks the technology-progress image to be
		/// drawn twice and queues the localized tooltip on every call, but opens the technology
		/// window only on the first unhandled left mouse-down. It returns true on every path.
		/// </summary>
		public bool OnTechnologyButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = Game.imgButtonTechProgress;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "TechnologyGridTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				TechnologyWindow.Instance.Show();
			return true;
		}
	}

	/// <summary>
	/// Handlers for the empire button row, sharing one tooltip anchor. Each one marks its image to
	/// be drawn twice, adds a localized tooltip line and acts only on the first unhandled left
	/// mouse-down, so merely hovering never changes state.
	/// </summary>
	private sealed class EmpireButtonsHandler {
		/// <summary>
		/// Shared tooltip anchor, also read by PlanetSidebarButtonHandler and
		/// ClickToAttackButtonHandler through their Buttons field.
		/// </summary>
		public int tooltipX;
		public int tooltipY;
		/// <summary>
		/// The two toggle images are held here, while the graph buttons use static Game images.
		/// </summary>
		public GameImage imgTogglePlanetOverlay;
		public GameImage imgToggleArmada;

		/// <summary>
		/// Opens the fleet graph window on a first left press; otherwise it only highlights the
		/// button and shows the tooltip.
		/// </summary>
		public bool OnFleetGraphButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = Game.imgButtonArmadaGraphs;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "FleetGraphTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				FleetGraphWindow.Instance.Show();
			return true;
		}

		public bool OnPopulationGraphButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = Game.imgButtonPopulationGraphs;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "PopulationGraphTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				PopulationGraphWindow.Instance.Show();
			return true;
		}

		/// <summary>
		/// Same pattern as the other graph buttons, except that Show receives null.
		/// </summary>
		public bool OnPlanetHealthGraphButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = Game.imgButtonPlanetHealthGraphs;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "PlanetHealthGraphTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				PlanetaryHealthGraphWindow.Instance.Show( null );
			return true;
		}

		/// <summary>
		/// Each first left press inverts DisplayingExtraSolarMapData, so two presses restore the
		/// original value.
		/// </summary>
		public bool OnMapDataToggle( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = imgTogglePlanetOverlay;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "MapDataTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				Game.Instance.DisplayingExtraSolarMapData = !Game.Instance.DisplayingExtraSolarMapData;
			return true;
		}

		/// <summary>
		/// Inverts World.AllowHoveringOverArmadas on each first left press; hover events only show
		/// the tooltip.
		/// </summary>
		public bool OnArmadaHoverToggle( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = imgToggleArmada;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "AllowArmadaTooltip" ), TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.BottomLeftAlign );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				World.Instance.AllowHoveringOverArmadas = !World.Instance.AllowHoveringOverArmadas;
			return true;
		}
	}

	private sealed class PlanetSidebarButtonHandler {
		/// <summary>
		/// Used only for its tooltip coordinates. It must be assigned before OnPlanetSidebarToggle
		/// runs, or reading Buttons.tooltipX throws a NullReferenceException.
		/// </summary>
		public EmpireButtonsHandler Buttons;
		public GameImage imgTogglePlanetSidebar;

		public bool OnPlanetSidebarToggle( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = imgTogglePlanetSidebar;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "PlanetSidebarTooltip" ), TooltipLinePriorityType.Normal, Buttons.tooltipX, Buttons.tooltipY, TooltipAnchoringType.BottomLeftAlign );
			// A press cycles between two overlays. If AdvancedNodeDetails is current, it becomes
			// None. Any other current value, including an unrelated overlay, becomes
			// AdvancedNodeDetails, so a press from a third overlay switches to the sidebar rather
			// than clearing it.
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
				if ( World.Instance.CurrentOverlay == OverlayType.AdvancedNodeDetails )
					World.Instance.CurrentOverlay = OverlayType.None;
				else
					World.Instance.CurrentOverlay = OverlayType.AdvancedNodeDetails;
			}
			return true;
		}
	}

	private sealed class ClickToAttackButtonHandler {
		/// <summary>
		/// Borrowed only for tooltip coordinates, as in PlanetSidebarButtonHandler; it must be set
		/// before the first mouse event.
		/// </summary>
		public EmpireButtonsHandler Buttons;
		public GameImage imgToggleClickToAttack;

		public bool OnClickToAttackToggle( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = imgToggleClickToAttack;
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "AllowClickToAttackTooltip" ), TooltipLinePriorityType.Normal, Buttons.tooltipX, Buttons.tooltipY, TooltipAnchoringType.BottomLeftAlign );
			// Inverts World.AllowClickToAttackArmadas on each first left press.
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				World.Instance.AllowClickToAttackArmadas = !World.Instance.AllowClickToAttackArmadas;
			return true;
		}
	}

	private sealed class NodeDetailsButtonHandler {
		public DockedNodeScope Context;
		public GameImage detailsImage;

		/// <summary>
		/// No tooltip line is added here. Context.dockedNode is read at click time, so the summary
		/// shows whatever node the scope holds at that moment.
		/// </summary>
		public bool OnNodeDetailsButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = detailsImage;
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				NodeSummaryWindow.Instance.Show( Context.dockedNode );
			return true;
		}
	}

	private sealed class PoliticsButtonHandler {
		public GameImage politicsImage;

		/// <summary>
		/// Highlights the button and opens the politics window on a first left press; it adds no
		/// tooltip.
		/// </summary>
		public bool OnPoliticsButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = politicsImage;
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				PoliticsWindow.Instance.Show();
			return true;
		}
	}

	private sealed class PauseButtonHandler {
		public GameImage pauseButtonImage;

		public bool OnPauseButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = pauseButtonImage;
			// Unlike the empire buttons, this tooltip goes into
			// SolarMapTooltipTextForStandardAnchoring instead of through the GUI manager. It is
			// rewritten on every hover event.
			Game.Instance.SolarMapTooltipTextForStandardAnchoring = Game.GetButtonTooltip_Pause( true );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				Game.Instance.DoPauseButtonLogic();
			return true;
		}
	}

	private sealed class FastForwardButtonHandler {
		public GameImage ffButtonImage;

		public bool OnFastForwardButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = ffButtonImage;
			// Same pattern as the pause button, with the fast-forward tooltip and the solar-map
			// fast-forward logic.
			Game.Instance.SolarMapTooltipTextForStandardAnchoring = Game.GetButtonTooltip_FastForward( true );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				Game.Instance.DoFastForwardButtonLogic_SolarMap( true );
			return true;
		}
	}

	private sealed class UltraFastForwardButtonHandler {
		public GameImage ff2ButtonImage;

		public bool OnUltraFastForwardButton( ZenmevelMouseInput input ) {
			Game.Instance.ButtonImageToDrawTwice = ff2ButtonImage;
			// Same pattern again, using the ultra-fast-forward tooltip and the super-fast-forward
			// logic.
			Game.Instance.SolarMapTooltipTextForStandardAnchoring = Game.GetButtonTooltip_UltraFastForward( true );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				Game.Instance.DoSuperFastForwardButtonLogic_SolarMap( true );
			return true;
		}
	}

	/// <summary>
	/// Combat HUD state shared by the withdraw, special-ability and attack-mode handlers. Owner is
	/// the Game they write hover and highlight state into. isInAttackMode drops the prefix from
	/// special-ability tooltip headers.
	/// </summary>
	private sealed class CombatHudState {
		public bool isInAttackMode;
		public Game Owner;
	}

	private sealed class AutoResolveCheck {
		public bool canBeDone;

		/// <summary>
		/// Passes false to the auto-resolve calculation and stores its out result in canBeDone.
		/// </summary>
		public void OnCalculate( bool confirmed ) {
			World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim( false, out canBeDone );
		}
	}

	private sealed class WithdrawButtonHandler {
		public CombatHudState Hud;
		public bool isDisabled;

		public bool OnWithdrawButton( ZenmevelMouseInput input ) {
			// The checks run in priority order. A disabled button only explains why. An ongoing
			// withdrawal only says so. Otherwise a first left press withdraws, and any other event
			// shows the standard tooltip. On the press itself, no tooltip string is set by this
			// method.
			if ( isDisabled ) {
				// A block of 1000 or more turns is treated as permanent, and the tooltip then
				// gives no turn count.
				if ( World.Instance.CurrentCombat.Scenario.GetData().PreventsWithdrawForXTurns >= 1000 )
					Game.Instance.GUIStringToDrawForTooltip = Language.Current.GetValue( "HUDTooltip_CannotWithdrawAtAll" );
				else {
					// Remaining turns are the scenario's block length minus the current turn; for
					// example, 5 − 2 gives 3 turns in the formatted tooltip.
					int turnsLeft = World.Instance.CurrentCombat.Scenario.GetData().PreventsWithdrawForXTurns - World.Instance.CurrentCombat.CurrentTurn;
					Game.Instance.GUIStringToDrawForTooltip = string.Format( Language.Current.GetValue( "HUDTooltip_CannotWithdraw" ), turnsLeft );
				}
			} else if ( World.Instance.CurrentCombat.IsPlayerWithdrawing )
				Game.Instance.GUIStringToDrawForTooltip = Language.Current.GetValue( "HUDTooltip_AlreadyWithdrawing" );
			else if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				Game.Instance.DoWithdrawButtonLogic();
			else
				Game.Instance.GUIStringToDrawForTooltip = Language.Current.GetValue( "HUDTooltip_Withdraw" );
			return true;
		}
	}

	private sealed class SystemHolder {
		/// <summary>
		/// Wraps the system reference; the handler reads Holder.system on each call.
		/// </summary>
		public ShipSystem system;
	}

	private sealed class SpecialAbilityButtonHandler {
		public SystemHolder Holder;
		public CombatHudState HudState;
		/// <summary>
		/// Slot index of the ability. It chooses the hotkey named in the tooltip and is passed to
		/// the replacement-turns query.
		/// </summary>
		public int iForTooltip;
		public int ammoRemaining;
		public float chargeTimeRemaining;
		public bool weaponUsesAmmo;
		public bool isGenerallyDisabled;

		/// <summary>
		/// Builds the ability tooltip on every event, records the hovered system, and on a first
		/// left press queues the ability that matches the system's category. It returns false only
		/// when the category has no ability.
		/// </summary>
		public bool OnSpecialAbilityButton( ZenmevelMouseInput input ) {
			// The highlight appears only when the ability is usable. It needs ammo left, or a
			// weapon that doesn't use ammo, plus no charge time left and no general disable. With
			// ammoRemaining 0 and weaponUsesAmmo true, the button stays plain.
			if ( ( ammoRemaining > 0 || !weaponUsesAmmo ) && chargeTimeRemaining <= 0f && !isGenerallyDisabled )
				HudState.Owner.ButtonImageToDrawTwice = Holder.system.TypeData.SpecialAbilityIcon;

			// The temporary buffer is released in the finally block, so it is returned even if a
			// lookup throws. Its text is copied out with ToString before that release.
			ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
			try {
				KeyBind hotKey;
				// Slots 0 to 7 map to their own bindings; any other index, including negatives or
				// 8 and above, falls to the ninth binding.
				switch ( iForTooltip ) {
				case 0:
					hotKey = KeyBind.UseSpecialAbility1_UKB1;
					break;
				case 1:
					hotKey = KeyBind.UseSpecialAbility2_UKB1;
					break;
				case 2:
					hotKey = KeyBind.UseSpecialAbility3_UKB1;
					break;
				case 3:
					hotKey = KeyBind.UseSpecialAbility4_UKB1;
					break;
				case 4:
					hotKey = KeyBind.UseSpecialAbility5_UKB1;
					break;
				case 5:
					hotKey = KeyBind.UseSpecialAbility6_UKB1;
					break;
				case 6:
					hotKey = KeyBind.UseSpecialAbility7;
					break;
				case 7:
					hotKey = KeyBind.UseSpecialAbility8_UKB1;
					break;
				default:
					hotKey = KeyBind.UseSpecialAbility9_UKB1;
					break;
				}

				// Drone bays report their drone capacity as the maximum; every other category uses
				// the system's maximum ammunition.
				int maxAmmo = Holder.system.TypeData.Category == ShipSystemCategory.DroneBay ? Holder.system.TypeData.MaxDroneCapacity : Holder.system.GetMaxAmmunition();
				// With no ammo left, the charge countdown is replaced by an empty string rather
				// than a number.
				string chargeText = ammoRemaining == 0 ? "" : chargeTimeRemaining.ToString( "0.0" );
				// The prefix is left out in attack mode. The system name and the readable hotkey
				// description follow, separated by spaces.
				string header = ( HudState.isInAttackMode ? "" : Language.Current.GetValue( "HUDTooltip_SpecialAbilityPrefix" ) ) + "[#00eddf]" + Holder.system.TypeData.Name + "     " +
					string.Format( Language.Current.GetValue( "HUDTooltip_HotKey" ), Game.Instance.GameSettings.GetHumanReadableBindingDescription( hotKey ) );

				// A negative result means no replacement is pending, and the normal stats are
				// shown instead. Values of 1000 or more are shown as no replacement coming; for
				// example, 3 is formatted as 3 turns.
				int turnsUntilReplacement = Holder.system.GetCurrentTurnsUntilSpecialAbilityReplacement( iForTooltip );
				if ( turnsUntilReplacement >= 0 ) {
					if ( turnsUntilReplacement >= 1000 )
						buffer.Add( Language.Current.GetValue( "HUDTooltip_SpecialAbilityReplacementNo" ) );
					else
						buffer.Add( string.Format( Language.Current.GetValue( "HUDTooltip_SpecialAbilityReplacementYes" ), turnsUntilReplacement ) );
				} else {
					// Direct-fire flagship weapons show DPS and a damage-type name whose
					// localization key is built from the enum name. Other systems show ammo,
					// maximum, charge remaining and total charge time.
					if ( Holder.system.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon ) {
						// The final argument is true once the current turn's action display time
						// has run out, meaning it is at or below zero.
						string dps = Holder.system.TypeData.GetDPS( null, null, PilotType.None, null, true, World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f ).ToString( "#,##0" );
						buffer.Add( string.Format( Language.Current.GetValue( "HUDTooltip_SpecialAbilityWeapon" ), dps,
							Language.Current.GetValue( "DamageType_Name_" + Holder.system.TypeData.DamageType.ToString() ) ) );
					} else
						buffer.Add( string.Format( Language.Current.GetValue( "HUDTooltip_SpecialAbility" ), ammoRemaining, maxAmmo, chargeText, Holder.system.GetWeaponChargeTime().ToString( "0" ) ) );

					// Only the Weapon category appends attack power, after a space, so a
					// direct-fire entry can show both DPS and attack.
					if ( Holder.system.TypeData.Category == ShipSystemCategory.Weapon ) {
						string attack = Holder.system.GetAttackPower( World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0f ).ToString( "#,##0" );
						buffer.Add( " " ).Add( string.Format( Language.Current.GetValue( "HUDTooltip_SpecialAbilityAttack" ), attack ) );
					}
					// The description always goes on its own line after the stats.
					buffer.Add( "\n[#ffffff]" ).Add( Holder.system.TypeData.SpecialAbilityDescription );
				}

				Game.Instance.GUIStringHeaderToDrawForTooltip = header;
				Game.Instance.GUIStringToDrawForTooltip = buffer.ToString();
			} finally {
				ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
			}

			// The hovered system is recorded on every event, before the press check, so it is set
			// even when nothing is clicked.
			HudState.Owner.SystemBeingHoveredOver = Holder.system;
			if ( !input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				return true;

			// Position of the system in the player ship's system list; IndexOf yields -1 if it
			// isn't there.
			int systemIndex = World.Instance.CurrentCombat.PlayerShip.Systems.IndexOf( Holder.system );
			AbilityType abilityType = AbilityType.None;
			// Each category maps to one ability type. Player-directed weapons replace the list
			// index with their direct-fire index. Any category not listed leaves None.
			switch ( Holder.system.TypeData.Category ) {
			case ShipSystemCategory.Weapon:
				abilityType = AbilityType.AuthorizeWeaponToFire;
				break;
			case ShipSystemCategory.DirectUseSystem:
				abilityType = AbilityType.UseDirectUseSystem;
				break;
			case ShipSystemCategory.PlayerDirectedWeapon:
				abilityType = AbilityType.SwitchPlayerDirectedWeapon;
				systemIndex = World.Instance.CurrentCombat.PlayerShip.GetIndexOfDirectFireWeapon( Holder.system );
				break;
			case ShipSystemCategory.DroneBay:
				abilityType = AbilityType.DeployDrone;
				break;
			}
			if ( abilityType == AbilityType.None )
				return false;

			QueuedAbilityUse abilityUse = QueuedAbilityUse.Create( abilityType );
			// The ability carries the system index in OriginPoint.X.
			abilityUse.OriginPoint.X = systemIndex;
			Game.Instance.QueueAbilityUse( abilityUse );
			return true;
		}
	}

	private sealed class AttackModeButtonsHandler {
		public CombatHudState HudState;
		public GameImage attack_AutoFire;
		public GameImage attack_TargetShip;
		public GameImage attack_TargetPoint;
		public GameImage attack_HoldFire;

		/// <summary>
		/// Each attack-mode button shows that mode's tooltip and, on a first left press, forwards
		/// the mode's key binding to OnKeyDownFirst with a mouse source, so clicking goes through
		/// the keyboard path.
		/// </summary>
		public bool OnAutoFireButton( ZenmevelMouseInput input ) {
			HudState.Owner.ButtonImageToDrawTwice = attack_AutoFire;
			World.Instance.CurrentCombat.ShowTooltipForAttackMode( PlayerAttackMode.Autofire );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				HudState.Owner.OnKeyDownFirst( KeyBind.PlayerAttackMode_Autofire_Combat_UKB1, InputSource.Mouse );
			return true;
		}

		public bool OnTargetShipButton( ZenmevelMouseInput input ) {
			HudState.Owner.ButtonImageToDrawTwice = attack_TargetShip;
			World.Instance.CurrentCombat.ShowTooltipForAttackMode( PlayerAttackMode.SelectedTargets );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				HudState.Owner.OnKeyDownFirst( KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1, InputSource.Mouse );
			return true;
		}

		public bool OnTargetPointButton( ZenmevelMouseInput input ) {
			HudState.Owner.ButtonImageToDrawTwice = attack_TargetPoint;
			World.Instance.CurrentCombat.ShowTooltipForAttackMode( PlayerAttackMode.TargetPoint );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				HudState.Owner.OnKeyDownFirst( KeyBind.PlayerAttackMode_TargetPoint_Combat_UKB1, InputSource.Mouse );
			return true;
		}

		/// <summary>
		/// Hold fire forwards the skip-movement-or-attack binding rather than a PlayerAttackMode
		/// binding.
		/// </summary>
		public bool OnHoldFireButton( ZenmevelMouseInput input ) {
			HudState.Owner.ButtonImageToDrawTwice = attack_HoldFire;
			World.Instance.CurrentCombat.ShowTooltipForAttackMode( PlayerAttackMode.HoldFire );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
				HudState.Owner.OnKeyDownFirst( KeyBind.SkipMovementOrAttack_Combat, InputSource.Mouse );
			return true;
		}
	}

	/// <summary>
	/// Drawing context shared by the menu-bar drawers: the renderer, the background origin that
	/// slot positions are offset from, and the layer.
	/// </summary>
	private sealed class MenuBarDrawState {
		public Game Owner;
		public UnityRenderer R;
		public int menuBarBGX;
		public int menuBarBGY;
		public DrawLayer Layer;
	}

	private sealed class RelationsDrawer {
		public MenuBarDrawState DrawState;
		public int relationCenterX;
		public int relationCenterY;
		public int iconOffsetX;
		public int iconOffsetY;
		public int attackOffsetX;
		public int attackOffsetY;
		/// <summary>
		/// Slot counter. It advances only after a side is fully drawn, so the player side and
		/// betrayal-controlled races use no slot. Only slots 0 to 4 have a layout, and later sides
		/// are skipped.
		/// </summary>
		public int i;

		/// <summary>
		/// Draws one side's relation ring, race icon and attack toggle in the next free slot. It is
		/// meant to be called once per side in order, with i starting at the first slot.
		/// </summary>
		public void DrawSideRelations( CombatSide side ) {
			// A fresh handler per side keeps each button's callbacks bound to their own side and
			// flags.
			SideRelationsButtonHandler handler = new SideRelationsButtonHandler();
			handler.side = side;
			if ( handler.side.SideType == CombatSideType.Player )
				return;
			if ( handler.side.Race.GetData().State.IsBetrayalControlledRace )
				return;

			// Slot positions are relative to the menu-bar background. For example, slot 0 with
			// menuBarBGX 100 and menuBarBGY 50 is centered at 130, 312.
			switch ( i ) {
			case 0:
				relationCenterX = 30;
				relationCenterY = 262;
				iconOffsetX = -2;
				iconOffsetY = -6;
				attackOffsetX = 1;
				attackOffsetY = -40;
				break;
			case 1:
				relationCenterX = 67;
				relationCenterY = 272;
				iconOffsetX = -1;
				iconOffsetY = -4;
				attackOffsetX = 13;
				attackOffsetY = -33;
				break;
			case 2:
				relationCenterX = 94;
				relationCenterY = 290;
				iconOffsetX = 2;
				iconOffsetY = 0;
				attackOffsetX = LAYER_SECONDARY;
				attackOffsetY = -22;
				break;
			case 3:
				relationCenterX = 110;
				relationCenterY = 322;
				iconOffsetX = 4;
				iconOffsetY = 0;
				attackOffsetX = 35;
				attackOffsetY = -13;
				break;
			case 4:
				relationCenterX = 120;
				relationCenterY = 356;
				iconOffsetX = 6;
				iconOffsetY = 0;
				attackOffsetX = 37;
				attackOffsetY = -3;
				break;
			default:
				return;
			}
			relationCenterX += DrawState.menuBarBGX;
			relationCenterY += DrawState.menuBarBGY;

			// These flags record how the side regards the player and pick the ring image: enemy,
			// ally or neutral, each indexed by slot.
			handler.isEnemyHostile = false;
			handler.isEnemyAllied = false;
			if ( handler.side.GetIsHostileTowards( World.Instance.CurrentCombat.GetPlayerSide() ) ) {
				handler.isEnemyHostile = true;
				DrawState.R.DrawImage( Game.imgRelationsEnemy[i], relationCenterX, relationCenterY, DrawFrom.CenterScreen, DrawState.Layer );
			} else if ( handler.side.GetIsFriendlyTowards( World.Instance.CurrentCombat.GetPlayerSide() ) ) {
				handler.isEnemyAllied = true;
				DrawState.R.DrawImage( Game.imgRelationsAlly[i], relationCenterX, relationCenterY, DrawFrom.CenterScreen, DrawState.Layer );
			} else
				DrawState.R.DrawImage( Game.imgRelationsNeutral[i], relationCenterX, relationCenterY, DrawFrom.CenterScreen, DrawState.Layer );

			handler.indexForTooltip = i;
			DrawState.R.DrawImage( handler.side.Race.GetData().Icon, relationCenterX + iconOffsetX, relationCenterY + iconOffsetY, DrawFrom.CenterScreen, DrawState.Layer );
			// A 32 by 32 hover zone, offset by 16, is centered on the race icon.
			DrawState.Owner.Helper_AddNonSystemButton( DrawState.R, relationCenterX + iconOffsetX - 16, relationCenterY + iconOffsetY - 16, 0, 0, 32, 32, null, ColorMath.White, handler.OnRaceIconHover, DrawState.Layer );
			// When this slot is the hovered one, the icon is drawn four more times on top as a
			// highlight. OnRaceIconHover sets that index.
			if ( Game.Instance.RaceIconHoverIndex == i ) {
				for ( int pass = 0; pass < 4; pass++ )
					DrawState.R.DrawImage( handler.side.Race.GetData().Icon, relationCenterX + iconOffsetX, relationCenterY + iconOffsetY, DrawFrom.CenterScreen, DrawState.Layer );
			}

			// The attack image reflects the player's stance toward the side, the reverse of the
			// ring's direction.
			GameImage attackImage = Game.imgRelationsNotAttack;
			handler.isHostile = false;
			if ( World.Instance.CurrentCombat.GetPlayerSide().GetIsHostileTowards( handler.side ) ) {
				attackImage = Game.imgRelationsAttack;
				handler.isHostile = true;
			}
			if ( Game.Instance.RelationsHoverIndex == i ) {
				for ( int pass = 0; pass < 4; pass++ )
					DrawState.R.DrawImage( attackImage, relationCenterX + attackOffsetX, relationCenterY + attackOffsetY, DrawFrom.CenterScreen, DrawState.Layer );
			}
			DrawState.Owner.Helper_AddNonSystemButton( DrawState.R, relationCenterX + attackOffsetX - 24, relationCenterY + attackOffsetY - 24, 11, 11, LAYER_SECONDARY, LAYER_SECONDARY, attackImage, ColorMath.White, handler.OnRelationsButton, DrawState.Layer );
			// The slot is consumed only here, after both buttons are added.
			i++;
		}

		internal sealed class SideRelationsButtonHandler {
			/// <summary>
			/// isEnemyHostile and isEnemyAllied record the side's stance toward the player;
			/// isHostile records the player's stance toward the side.
			/// </summary>
			public bool isEnemyHostile;
			public bool isEnemyAllied;
			public int indexForTooltip;
			public bool isHostile;
			public CombatSide side;

			/// <summary>
			/// Lists every other combat side under enemies, allies or neutrals from this side's
			/// point of view, joined with commas. With sides A, B and C, and B hostile, hovering B
			/// gives an enemies line only if B is hostile toward A or C.
			/// </summary>
			public bool OnRaceIconHover( ZenmevelMouseInput input ) {
				Game.Instance.RaceIconHoverIndex = indexForTooltip;
				string enemies = "";
				string allies = "";
				string neutrals = "";
				for ( int g = 0; g < World.Instance.CurrentCombat.Sides.Count; g++ ) {
					CombatSide other = World.Instance.CurrentCombat.Sides[g];
					if ( other == side )
						continue;
					if ( side.GetIsHostileTowards( other ) ) {
						if ( enemies != "" ) enemies += "[#ffffff], ";
						enemies += other.GetSideName();
					} else if ( side.GetIsFriendlyTowards( other ) ) {
						if ( allies != "" ) allies += "[#ffffff], ";
						allies += other.GetSideName();
					} else {
						if ( neutrals != "" ) neutrals += "[#ffffff], ";
						neutrals += other.GetSideName();
					}
				}

				Game.Instance.GUIStringHeaderToDrawForTooltip = side.GetSideName();
				Game.Instance.GUIStringToDrawForTooltip = "";
				// A line break goes in only between groups that are not empty, so empty groups
				// leave no blank lines.
				if ( enemies != "" ) {
					if ( Game.Instance.GUIStringToDrawForTooltip != "" ) Game.Instance.GUIStringToDrawForTooltip += "[#ffffff]\n";
					Game.Instance.GUIStringToDrawForTooltip += Language.Current.GetValue( "EnemiesWith" );
					Game.Instance.GUIStringToDrawForTooltip += enemies;
				}
				if ( allies != "" ) {
					if ( Game.Instance.GUIStringToDrawForTooltip != "" ) Game.Instance.GUIStringToDrawForTooltip += "[#ffffff]\n";
					Game.Instance.GUIStringToDrawForTooltip += Language.Current.GetValue( "AlliesWith" );
					Game.Instance.GUIStringToDrawForTooltip += allies;
				}
				if ( neutrals != "" ) {
					if ( Game.Instance.GUIStringToDrawForTooltip != "" ) Game.Instance.GUIStringToDrawForTooltip += "[#ffffff]\n";
					Game.Instance.GUIStringToDrawForTooltip += Language.Current.GetValue( "NeutralWith" );
					Game.Instance.GUIStringToDrawForTooltip += neutrals;
				}
				return true;
			}

			/// <summary>
			/// Picks the tooltip and header keys from the two stances. For example, an enemy the
			/// player holds fire on gives EnemyHoldFire, and an ally the player is hostile to gives
			/// AllyGunsFree. Both not hostile and not allied gives FullNeutral.
			/// </summary>
			public bool OnRelationsButton( ZenmevelMouseInput input ) {
				Game.Instance.RelationsHoverIndex = indexForTooltip;
				string tooltipKey = "HUDTooltip_FullNeutral";
				string headerKey = "HUDHeader_FullNeutral";
				if ( isEnemyHostile ) {
					if ( isHostile ) {
						tooltipKey = "HUDTooltip_FullEnemy";
						headerKey = "HUDHeader_FullEnemy";
					} else {
						tooltipKey = "HUDTooltip_EnemyHoldFire";
						headerKey = "HUDHeader_EnemyHoldFire";
					}
				} else if ( isEnemyAllied ) {
					if ( isHostile ) {
						tooltipKey = "HUDTooltip_AllyGunsFree";
						headerKey = "HUDHeader_AllyGunsFree";
					} else {
						tooltipKey = "HUDTooltip_FullAlly";
						headerKey = "HUDHeader_FullAlly";
					}
				} else if ( isHostile ) {
					tooltipKey = "HUDTooltip_NeutralGunsFree";
					headerKey = "HUDHeader_NeutralGunsFree";
				}
				Game.Instance.GUIStringToDrawForTooltip = string.Format( Language.Current.GetValue( tooltipKey ), side.GetSideName() );
				Game.Instance.GUIStringHeaderToDrawForTooltip = Language.Current.GetValue( headerKey );
				// A press flips the player's stance: hostile becomes friendly, and anything else,
				// including neutral, becomes hostile.
				if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
					if ( isHostile )
						World.Instance.CurrentCombat.GetPlayerSide().MakeFriendlyTo( side );
					else
						World.Instance.CurrentCombat.GetPlayerSide().MakeHostileTo( side );
				}
				return true;
			}
		}
	}

	private sealed partial class QuestButtonHandler {
		public int tooltipX;
		public int tooltipY;

		/// <summary>
		/// Returns false without a tooltip during combat, with no current quests, or in observer
		/// mode; only the first quest is ever shown.
		/// </summary>
		public bool OnQuestButton( ZenmevelMouseInput input ) {
			if ( World.Instance.CurrentCombat != null )
				return false;
			if ( World.Instance.CurrentQuests.Count <= 0 )
				return false;
			if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
				return false;

			// Tooltip anchored top-left with a width of 850.
			ZenmevelGUIManager.Instance.AddLineToNextTooltip( World.Instance.CurrentQuests[0].GetQuestName().ToUpper() + "\n\n" + World.Instance.CurrentQuests[0].GetQuestDescription(),
				TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.TopLeftAlign, 850 );
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
				string title = Language.Current.GetValue( "AcceptThisQuest" );
				string body = Language.Current.GetValue( "AcceptThisQuest_Start" ) + "\n\n" + World.Instance.CurrentQuests[0].GetQuestName() + "\n" + World.Instance.CurrentQuests[0].GetQuestDescription();
				// Accept starts the quest's combat. The middle callback is null. Reject opens a
				// second confirmation before the quest is dropped.
				TriConfirmPopup.Instance.Show( title, body,
					delegate( bool accepted ) {
						// The quest list is read again when the popup is answered, and by then it
						// may be empty.
						if ( World.Instance.CurrentQuests.Count <= 0 )
							return;
						World.Instance.CurrentQuests[0].StartCombatFromQuest();
					},
					null,
					delegate( bool rejected ) {
						if ( World.Instance.CurrentQuests.Count <= 0 )
							return;
						string rejectTitle = Language.Current.GetValue( "RejectThisQuest" );
						string rejectBody = Language.Current.GetValue( "RejectThisQuest_Start" ) + "\n\n" + World.Instance.CurrentQuests[0].GetQuestName() + "\n" + World.Instance.CurrentQuests[0].GetQuestDescription();
						ConfirmPopup.Instance.Show( rejectTitle, rejectBody,
							delegate( bool confirmed ) {
								if ( World.Instance.CurrentQuests.Count <= 0 )
									return;
								// The rejection logic runs before the quest is removed from the
								// front of the list.
								World.Instance.CurrentQuests[0].DoExpiredOrFailedLogic( false, QuestEndType.Rejected );
								World.Instance.CurrentQuests.RemoveAt( 0 );
							},
							null );
					},
					Language.Current.GetValue( "QuestOK" ), Language.Current.GetValue( "QuestCancel" ), Language.Current.GetValue( "QuestReject" ) );
			}
			return true;
		}
	}
}
