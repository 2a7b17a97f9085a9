/*
 * Builds a developer cheat panel. SubclassInit lays out a column of buttons and rows that pair a
 * dropdown with a button, and each button's delegate acts on World.Instance, mostly on the node
 * the home fleet is docked at. Most world-changing actions return early during non-simulation
 * combat or when there is no docked node. The window is a singleton held in Instance. Show and
 * Close only set ShouldBeDrawnNextGUIFrame, and SubclassPreRender refreshes the observer-mode
 * label each frame before calling the base class.
 */
#pragma warning disable 0168
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Steamworks;
using UnityEngine;
using System.Diagnostics;



public class DeveloperHijinksWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Kept as a field, unlike the other buttons, so SubclassPreRender can rewrite its label each
	/// frame from World.Instance.ObserverMode.
	/// </summary>
	public ZenmevelButton observerModeButton;
	

	/// <summary>
	/// Private, so the only instance is the one in the static Instance field.
	/// </summary>
	private DeveloperHijinksWindow()
	{
		OverrideBackgroundStyle = Game.defPanelTextWhite;
		IsPaletteStyleWindow = true;
		this.DrawLayer = DrawLayer.GUI_DevHijinksWindow;
	}
	protected override void SubclassReinitializeForNewGame()
	{		

	}
	protected override void SubclassInit()
	{		
		if ( Game.Instance.IsDeveloperMode )
		{
			// Only the HUD toggle depends on developer mode here, and it starts a new layout
			// column; every control after it is added either way.
			EndLayoutColumnAndStartAnother();
			AddButton( 400, 26, "Toggle Game HUD", delegate ( bool a )
			{
				Game.Instance.ShowGameHUD = !Game.Instance.ShowGameHUD;
			} );
		}

		AddButton( 400, 26, "Combat: Kill All Enemy Ships", delegate ( bool a )
		{
			// Does nothing outside non-simulation combat, since it works through CurrentCombat.
			if ( !World.Instance.GetIsInNonSimulationCombat() )
				return;

			World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreHostileToMe( delegate ( Ship ship )
			{
				// Ships already destroyed are skipped; every other hostile ship takes 999999999
				// damage with the bool argument set to true.
				if ( ship.GetHasBeenDestroyed() ) return;

				ship.TakeDamage( 999999999, (ShipSystem)null, true );
			} );
		} );
		AddButton( 400, 26, "Max Docked Race's Influence", delegate ( bool a )
		{
			MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
			// A missing docked node and a node whose owner race is None both log "Nothing to do!"
			// instead of shifting influence.
			if ( node == null || node.Owner.Type == RaceType.None )
			{
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Nothing to do!", Verbosity.Displayed );
				return;
			}
			else
			{
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Maxed influence for " + node.Owner.NamePlural, Verbosity.Displayed );
				node.Owner.State.ShiftInfluence( InfluenceFactorType.Cheat_Positive, 100000f, false );
			}
		} );
		AddButton( 400, 26, "Add 100k of each resource to Docked", delegate ( bool a )
		{
			if ( World.Instance.GetIsInNonSimulationCombat() )
				return;

			MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
			if ( node == null ) return;

			// The upper bound is exclusive, so every real type from Cesium on
			// receives 100000.
			for ( PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++ )
			{
				node.AddToStoredResourceAmount( type, 100000 );
			}
		} );
		AddButton( 400, 26, "Add 1 million Credit", delegate ( bool a )
		{
			World.Instance.Credit += 1000000;
		} );
		AddButton( 400, 26, "Clear Node DefenseArmadas", delegate ( bool a )
		{
			if ( World.Instance.GetIsInNonSimulationCombat() )
				return;

			MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
			if ( node == null ) return;

			// Each defense armada loses power equal to its own BasePowerLevel.
			for ( int i = 0; i < node.DefenseArmadas.Count; i++ )
			{
				Armada arm = node.DefenseArmadas[i];
				arm.LosePower( arm.BasePowerLevel );
			}
		} );
		AddButton( 400, 26, "Nuke Docked Node", delegate ( bool a )
		{
			if ( World.Instance.GetIsInNonSimulationCombat() )
				return;

			MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
			if ( node == null ) return;

			// Only major dockable nodes run the planet-destruction logic, but every docked node
			// gets the AOE-destroyed flag.
			if ( node.TypeData.IsMajorDockableNode )
				node.DoPlanetOnDestroyedLogic();

			node.HasBeenDestroyedByMetaMapAOE = true;
		} );

		{
			// Each braced block is its own scope, so raceList and the dropdown variable can reuse
			// their names, and each button's delegate captures the dropdown from its own row.
			BeginRow();
			List<RaceType> raceList = new List<RaceType>();
			// Races from Acutian up to, but not including, Length fill the dropdown; the first is
			// preselected so GetSelectedItem has a value before the user picks.
			for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ )
				raceList.Add( type );
			ZenmevelSingleSelectDropdown<RaceType> maxAttitudeSelect = this.AddSingleSelect<RaceType>( 200, 26, raceList );
			maxAttitudeSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "+10 Attitude Towards Race", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
				if ( node == null ) return;

				// Adds 10 through the OriginalInherentLike factor, then reads the attitude back so
				// the message shows the value after the shift.
				node.Owner.State.ShiftAttitude( maxAttitudeSelect.GetSelectedItem(), AttitudeFactorType.OriginalInherentLike, 10f, false );
				ZenmevelGUIManager.Instance.AddLocalMessage( node.Owner.Name + " attitude towards " + maxAttitudeSelect.GetSelectedItem().GetData().Name + " is now " + node.Owner.State.GetAttitude( maxAttitudeSelect.GetSelectedItem() ),
				                                          ColorMath.LightYellow
				                                        );
			} );
			EndRow();
		}
		{
			BeginRow();
			List<RaceType> raceList = new List<RaceType>();
			for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ )
				raceList.Add( type );
			ZenmevelSingleSelectDropdown<RaceType> maxAttitudeSelect = this.AddSingleSelect<RaceType>( 200, 26, raceList );
			maxAttitudeSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "-10 Attitude Towards Race", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
				if ( node == null ) return;

				// Uses the same positive 10f as the + button; the direction comes from the
				// OriginalInherentDislike factor, not from the sign.
				node.Owner.State.ShiftAttitude( maxAttitudeSelect.GetSelectedItem(), AttitudeFactorType.OriginalInherentDislike, 10f, false );
				ZenmevelGUIManager.Instance.AddLocalMessage( node.Owner.Name + " attitude towards " + maxAttitudeSelect.GetSelectedItem().GetData().Name + " is now " + node.Owner.State.GetAttitude( maxAttitudeSelect.GetSelectedItem() ),
				                                          ColorMath.LightYellow
				                                        );
			} );
			EndRow();
		}

		{
			BeginRow();
			List<RaceType> raceList = new List<RaceType>();
			for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ )
				raceList.Add( type );
			ZenmevelSingleSelectDropdown<RaceType> switchDockedOwnerSelect = this.AddSingleSelect<RaceType>( 200, 26, raceList );
			switchDockedOwnerSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "Switch Docked Node Owner", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
				if ( node == null ) return;

				// Gives the docked node to the selected race; the list can include the current
				// owner.
				node.SwitchOwnerTo( switchDockedOwnerSelect.GetSelectedItem() );

			} );
			EndRow();

		}
		{
			BeginRow();
			List<NodeBuildingType> buildingList = new List<NodeBuildingType>();
			for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
				buildingList.Add( type );
			// Sorts by enum name rather than numeric value, so the dropdown is alphabetical; the
			// event and disease rows sort the same way.
			buildingList.Sort( delegate ( NodeBuildingType Left, NodeBuildingType Right )
			{
				return Left.ToString().CompareTo( Right.ToString() );
			} );
			ZenmevelSingleSelectDropdown<NodeBuildingType> addBuildingSelect = this.AddSingleSelect<NodeBuildingType>( 200, 26, buildingList );
			addBuildingSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "Add Building To Docked Planet", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				// Passes true as the first argument, as the disease row and the trade-route button
				// also do, unlike the other node actions.
				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( true, false );
				if ( node == null ) return;

				// Reads the count for the selected building and writes it back plus one, so each
				// press adds exactly one.
				node.Buildings[addBuildingSelect.GetSelectedItem()] = node.Buildings[addBuildingSelect.GetSelectedItem()] + 1;
			} );
			EndRow();
		}
		{
			BeginRow();
			List<NodeEventType> eventList = new List<NodeEventType>();
			for ( NodeEventType type = NodeEventType.PatritotismRises; type < NodeEventType.Length; type++ )
				eventList.Add( type );
			eventList.Sort( delegate ( NodeEventType Left, NodeEventType Right )
			{
				return Left.ToString().CompareTo( Right.ToString() );
			} );
			ZenmevelSingleSelectDropdown<NodeEventType> setEventSelect = this.AddSingleSelect<NodeEventType>( 200, 26, eventList );
			setEventSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "Set Event On Docked Node", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( false, false );
				if ( node == null ) return;

				// The event is stored on the node before its start logic and the notification hook
				// run, so both see it as node.CurrentEvent.
				node.CurrentEvent = NodeEvent.Create( setEventSelect.GetSelectedItem(), 10 );
				node.CurrentEvent.Type.GetData().DoEventStartLogic( node );
				NotificationTypeData.Hook_EventStarted( node.CurrentEvent, node );
			} );
			EndRow();
		}
		{
			BeginRow();
			List<DiseaseType> diseaseList = new List<DiseaseType>();
			for ( DiseaseType type = DiseaseType.MaggotPox; type < DiseaseType.Length; type++ )
				diseaseList.Add( type );
			diseaseList.Sort( delegate ( DiseaseType Left, DiseaseType Right )
			{
				return Left.ToString().CompareTo( Right.ToString() );
			} );
			ZenmevelSingleSelectDropdown<DiseaseType> setDiseaseSelect = this.AddSingleSelect<DiseaseType>( 200, 26, diseaseList );
			setDiseaseSelect.SetSelectionToFirstItemIfCurrentlyNull();
			AddButton( 250, 26, "Set Disease On Docked Planet", delegate ( bool a )
			{
				if ( World.Instance.GetIsInNonSimulationCombat() )
					return;

				MetaMapNode node = World.Instance.GetHomeFleetDockedNode( true, false );
				if ( node == null ) return;

				// Runs the selected disease's start logic directly on the docked planet.
				DiseaseTypeExtensionMethods.GetData( setDiseaseSelect.GetSelectedItem() ).DoDiseaseStartLogic( node );
			} );
			EndRow();
		}

		AddButton( 400, 26, "Add Random Trade Route To Docked Planet", delegate ( bool a )
		{
			if ( World.Instance.GetIsInNonSimulationCombat() )
				return;

			MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode( true, false );
			if ( dockedNode == null ) return;

			// DoForPlanets visits every planet, and this flag makes the remaining callbacks return
			// at once after the first route is added, so one press creates at most one route. If
			// no planet qualifies, nothing is added or logged.
			bool foundIt = false;
			World.Instance.DoForPlanets( delegate ( MetaMapNode node )
			{
				if ( foundIt ) return;

				PlanetRawResourceType outType, inType;
				if ( dockedNode.GetMayFormTradeRouteWith( node, out outType, out inType ) )
				{
					// outType and inType come from GetMayFormTradeRouteWith; the log reads inType
					// as what the docked planet sends and outType as what it gets back.
					World.Instance.TradeRoutes.Add( TradeRoute.Create( dockedNode, inType, node, outType ) );
					ZenmevelDebugging.ZenmevelDebugLogSingleLine( dockedNode.Name + " sending " + inType.GetData().Name + " to " + node.Name + " for " + outType.GetData().Name,
					                                        Verbosity.Displayed
					                                      );
					foundIt = true;
				}
			} );
		} );


		// Created with empty text; SubclassPreRender supplies the label before each draw.
		observerModeButton = AddButton( 400, 26, "", delegate ( bool a )
		{
			// Toggles whether EnabledConducts contains ObserverMode, then reports
			// World.Instance.ObserverMode as read after the change.
			if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
				World.Instance.EnabledConducts.Remove( ConductType.ObserverMode );
			else
				World.Instance.EnabledConducts.Add( ConductType.ObserverMode );



			ZenmevelGUIManager.Instance.AddLocalMessage( "Observer mode status now: " + World.Instance.ObserverMode, ColorMath.White );
		} );

		AddButton( 400, 26, "View Race Activity", delegate ( bool a )
		{
			// Opens the activity window only when no combat is current; otherwise the press does
			// nothing.
			if ( World.Instance.CurrentCombat == null )
				CurrentActivityWindow.Instance.Show();

		} );

		AddButton( 400, 26, "Unlock One Achievement", delegate ( bool a )
		{
			// Walks achievements in enum order from OPCombatDifficulty and completes only the
			// first one not yet complete; when all are complete the press does nothing.
			for ( AchievementType type = AchievementType.OPCombatDifficulty; type < AchievementType.Length; type++ )
			{
				if ( !Achievement.GetIsAlreadyComplete( type ) )
				{
					Achievement.ImmediatelyMarkComplete( type );
					break;
				}
			}
		} );


		AddButton( 400, 26, "Fake Combat Success For Mechanics", delegate ( bool a )
		{
			GameMechanicTypeData.DoAfterContractSucccessLogic( true, true );
		} );


		AddButton( 100, 26, "Close", delegate ( bool a )
		{
			Close();
		} );

		// Called once every control has been added, then the window is placed at 7,7.
		SetFromControls();
		SetX( 7 );
		SetY( 7 );

	}
	protected override bool SubclassPreRender()
	{
		// Recomputed every frame so the label follows the conduct list whether the button or other
		// code changed it.
		observerModeButton.SetText( World.Instance.ObserverMode ? "Observer Mode:On" : "Observer Mode:Off" );

		return base.SubclassPreRender();
	}
	public static DeveloperHijinksWindow Instance = new DeveloperHijinksWindow();
	public void Show()
	{
		// Refuses to open at the GameStart run status and outside developer mode; otherwise it
		// only marks the window to be drawn on the next GUI frame.
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			return;

		if ( Game.Instance.IsDeveloperMode )
		{
		} else
			return;

		this.ShouldBeDrawnNextGUIFrame = true;
	}
	public void Close()
	{
		// Hides the window by clearing the same draw flag that Show sets.
		this.ShouldBeDrawnNextGUIFrame = false;
	}

}
