/*
 * Runs the main loop once per frame. It keeps the screen size and 1024x720 centering offsets
 * current, starts and initializes the game on early frames, accumulates frame time, and polls
 * input and networking. It then advances the simulation, cutscenes, heartbeat messages and the
 * main-menu news ticker before updating the display. A frame whose accumulated time is under 0.01
 * seconds returns early after input and network polling, and its time carries into the next frame.
 * The sizing, simulation and display sections each sit in their own try block, so an exception
 * there is logged through Log and the rest of the frame still runs.
 */
using UnityEngine;
using System;
using System.Xml; //need this to read base game assets


public static class ZenmevelMainCameraImplementations
{
    public static void MainUpdateLogic()
    {
        // Runs before the error check, so the mouse position still updates after an error.
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();

        #region Ensure init states
        if ( MainCameraLogic.Instance.HasHadError )
            return;

        if ( !MainCameraLogic.HasStarted )
        {
            MainCameraLogic.Instance.Proxy_StartInternal();
        }
        if ( Game.Instance == null )
            return;

        Game.Instance.UpdateStreaming();

        //in the Your Changelog window etc, if I don't do this, we end up with a grey overbox.  No good!
        if ( Game.Instance.MainCameraCamera.clearFlags != CameraClearFlags.SolidColor )
            Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.SolidColor;

        int newWidth;
        int newHeight;
        try
        {
            newWidth = Mathf.CeilToInt( MainCameraLogic.Instance.camera.pixelWidth );
            newHeight = Mathf.CeilToInt( MainCameraLogic.Instance.camera.pixelHeight );
            if ( Game.Instance.ActualWidth != newWidth || Game.Instance.ActualHeight != newHeight )
            {
                Game.Instance.ActualWidth = newWidth;
                Game.Instance.ActualHeight = newHeight;
                // The offsets center the 1024x720 design area on the actual screen using integer
                // division: 1920x1080 gives 448 and 180, and a screen smaller than the design area
                // gives negative offsets.
                Game.Instance.GameUnitsOffsetX = ( Game.Instance.ActualWidth - 1024 ) / 2;
                Game.Instance.GameUnitsOffsetY = ( Game.Instance.ActualHeight - 720 ) / 2;
            }
            Game.Instance.SetOrthographicPerfect();
        }
        catch ( Exception ex ) { Log( "FixedUpdate: " + ex.ToString(), ex.StackTrace, LogType.Error, ex ); }
        #endregion


        // While a multi-stage process runs, the music and ambient tracks are paused with a 0.2
        // argument on every frame.
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None )
        {
            Game.Instance.ContinueMultiStageProcess();
            if ( Game.Instance.currentMusic != null )
                Game.Instance.currentMusic.Pause( 0.2f );
            if ( Game.Instance.currentAmbientTrack != null )
                Game.Instance.currentAmbientTrack.Pause( 0.2f );
        }

        // The log callback is registered again on each of the first four frames; after that the
        // counter stays at 4.
        if ( Game.numberOfFrames < 4 )
        {
            Game.numberOfFrames++;
            MainCameraLogic.Instance.Proxy_RegisterLogCallback();
        }

        if ( !Game.Instance.HasStartedInit )
            Game.Instance.InitializeGame();

        // This snapshot is taken before the frame's work, and the loading section at the end
        // compares against it.
        int previousLoadingItems = Game.Instance.RemainingItems;


        // Frame time accumulates across skipped frames. With 0.004-second frames the totals are
        // 0.004 and 0.008, both under 0.01 and skipped; the next frame reaches 0.012 and runs, and
        // the frame after that starts again from zero.
        if ( !Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall )
            Game.Instance.GameDeltaTime = 0;
        Game.Instance.GameDeltaTime += Time.deltaTime;

        if ( Game.Instance.GameDeltaTime < 0.01f )
            Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = true;
        else
            Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall = false;

        // For the first 20 OnGUI calls after the application regains focus, input is cleared
        // instead of checked.
        if ( Game.OnGUICallsSinceApplicationLastGotFocus > 20 )
        {
            Game.Instance.CanDoFullInputCheck = true;
            Game.Instance.CheckInput();
        }
        else
        {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        }

        // Platform and network polling happens before the early return, so it runs even on skipped
        // frames.
        if ( !Game.IsUILess )
        {
            SteamworksController.PerCycleCheck();
            NetworkClientWrapper.Instance.CheckClient();
            NetworkServerWrapper.Instance.CheckServer();
            NetworkClientWrapper.Instance.DiscoveryStatusCheck();
        }

        if ( Game.Instance.LastStepWasSkippedDueToGameDeltaTimeBeingTooSmall )
            return;

        bool shouldBumpSimulation = true;

        // A debugging step count of 0 freezes the simulation. A positive count runs that many
        // steps with the fixed debugging delta, and a negative count runs normally on real time.
        if ( Game.Instance.NumberOfDebuggingStepsRemaining == 0 )
            shouldBumpSimulation = false;

        if ( Game.Instance.NumberOfDebuggingStepsRemaining > 0 )
        {
            Game.Instance.NumberOfDebuggingStepsRemaining--;
            Game.Instance.GameDeltaTime = Game.Instance.DebuggingStepGameDeltaTime;
        }

        Game.Instance.UpdateNonFixedAnimations();

        Game.Instance.DoNetworkHandling();
        SteamworksController.PerCycleCheck();
        Game.Instance.PingHandling();

        // This is added before the clamp below, so repaint timing sees the unclamped time.
        ZenmevelGUIManager.Instance.DeltaTimeSinceLastRepaint += Game.Instance.GameDeltaTime; //always have to track this

        // For example, a 2-second hitch advances the simulation by only 0.666 seconds.
        if ( Game.Instance.GameDeltaTime > 0.666f ) //Don't let the game go into ultra-slowmo, principally for networking reasons
            Game.Instance.GameDeltaTime = 0.666f;

        try
        {
            if ( shouldBumpSimulation )
            {
                if ( Game.Instance.RunStatus != RunStatus.GameStart )
                {
                    // Heartbeats go out every 3 seconds of simulated time: a client sends one to
                    // the server, and any other process mode broadcasts one to clients.
                    Game.Instance.SecondsSinceThisHasSentHeartbeatMessage += Game.Instance.GameDeltaTime;
                    if ( Game.Instance.SecondsSinceThisHasSentHeartbeatMessage >= 3f )
                    {
                        Game.Instance.SecondsSinceThisHasSentHeartbeatMessage = 0;
                        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
                            NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_Heartbeat, "" );
                        else
                            NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_Heartbeat, "" );
                    }
                }

                if ( NarrativeSceneHandler.GetIsActive() )
                    NarrativeSceneHandler.DoNarrativeStepLogic();
                if ( Cutscene.CurrentScene != null )
                    Cutscene.ProcessSimForCurrentCutscene();

                if ( ( Game.Instance.RunStatus == RunStatus.Running || Game.Instance.RunStatus == RunStatus.Paused ) && World.Instance.GetIsLoaded() )
                {
                    if ( !Game.Instance.FreezeGameLoop )
                        Game.Instance.ProcessSimStep();
                }
                else
                {
                    // On the main menu, at most one queued ticker item moves to the visible ticker
                    // per frame, and only once the next item's position would be within 10 pixels
                    // past the right edge. The first item starts just off-screen, at the width
                    // plus 10.
                    if ( Game.Instance.RunStatus == RunStatus.GameStart && MainMenu.Instance.ShouldBeDrawnNextGUIFrame )
                    {
                        World.DoBleatTickerStepLogic();
                        if ( World.Instance.BleatScrollQueue.Count > 0 )
                        {
                            if ( World.Instance.GetHypotheticalXOffsetOfNextTickerItem() <= Game.Instance.ActualWidth + 10 )
                            {
                                World.Instance.BleatNewsTicker.Add( World.Instance.BleatScrollQueue[ 0 ] );
                                World.Instance.BleatScrollQueue.RemoveAt( 0 );
                                if ( World.Instance.BleatNewsTicker.Count == 1 ) //just added the first one
                                    World.Instance.BleatNewsTickerXOffsetOfLeftmostItem = Game.Instance.ActualWidth + 10;
                            }
                        }
                    }
                }


                if ( Game.Instance.IsPausing )
                {
                    // A requested pause is applied only after this frame's simulation step.
                    Game.Instance.IsPausing = false;
                    Game.Instance.SetRunStatus( RunStatus.Paused );
                }
            }
        }
        catch ( Exception ex ) { Log( "FixedUpdate: " + ex.ToString(), ex.StackTrace, LogType.Error, ex ); }

        try
        {
            //if we are still loading things due to the login, let's emulate a sort of loading bar
            if ( Game.Instance.LoadingItems > 0 || previousLoadingItems > 100 )
            {
                // LoadingItems is raised to at least the snapshot, so 40 with a snapshot of 75
                // becomes 75; a snapshot of 0 forces it to 0.
                if ( Game.Instance.LoadingItems < previousLoadingItems )
                    Game.Instance.LoadingItems = previousLoadingItems;

                if ( previousLoadingItems == 0 )
                    Game.Instance.LoadingItems = 0;

                Game.Instance.UpdateDisplay( false );
            }
            else
            {
                Game.Instance.LoadingItems = 0;
                Game.Instance.UpdateDisplay( true );
            }
        }
        catch ( Exception ex ) { Log( "Update: " + ex.ToString(), ex.StackTrace, LogType.Error, ex ); }
    }


    /// <summary>
    /// Forwards every exception caught in the loop to the camera logic's log handler.
    /// </summary>
    private static void Log( string LogString, string StackTrace, LogType Type, Exception Cause )
    {
        MainCameraLogic.Instance.LogWritten( LogString, StackTrace, Type, Cause );
    }
}
