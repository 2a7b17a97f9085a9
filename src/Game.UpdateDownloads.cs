/*
 * Fetches the update list and downloads queued updates as Unity coroutines, and handles the
 * on-screen zone that offers the second quest in the list. CheckForUpdatesInner empties both
 * update lists, fetches an XML list and hands its text to ParseUpdatesIntoList.
 * StartDownloadingNextUpdateInner takes one VersionData from UpdatesToDownload per call, saves it
 * as a zip in UpdateCacheFolder and adds it to DownloadedUpdates. Both raise inProgressWWWCount
 * while a request is open and lower it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

using Steamworks;

using UnityEngine;

public partial class Game : MonoBehaviour {
    #region CheckForUpdates
    /// <summary>
    /// True from the start of a check until its finally block runs.
    /// </summary>
    public bool isCheckingForUpdate = false;

    public IEnumerator CheckForUpdatesInner() {
        isCheckingForUpdate = true;
        // Both lists are emptied before the request, so a failed fetch leaves them empty.
        OfficialUpdates.Clear();
        BetaUpdates.Clear();

        try {
            string CurrentUpdateListFileName = "TLFUpdatesList";
            // Without settings, the default list name is used.
            if (Instance.GameSettings != null)
                CurrentUpdateListFileName = Instance.GameSettings.UpdateCheckFilenameWithoutExtension;
            string updatesListUrl = "http://updates.example/" + CurrentUpdateListFileName + ".xml";

            using( WWW updatesListWWW = new WWW( updatesListUrl ) ) {
                LoadedUpdateWWWs++;
                Instance.inProgressWWWCount++;

                // The coroutine resumes here only once the request has finished.
                yield return updatesListWWW;
                if (updatesListWWW.error == null) {
                    ParseUpdatesIntoList( updatesListWWW.text );
                } else {
                    // A failed fetch is counted and shown to the player as a local message, and
                    // the lists stay empty.
                    LoadedUpdateWWWErrors++;
                    ZenmevelGUIManager.Instance.AddLocalMessage( updatesListWWW.error.ToString(), ColorMath.LightRed );
                }
                Instance.inProgressWWWCount--;
            }
        } finally {
            // Runs on both normal completion and an exception, so the flag cannot stay set.
            isCheckingForUpdate = false;
        }
    }
    #endregion

    #region DownloadUpdates
    public IEnumerator StartDownloadingNextUpdateInner() {
        if(UpdatesToDownload.Count > 0) {
            // Only one download can run at a time, because a new one starts only while UpdateWWW
            // is null.
            if (UpdateWWW == null) {
                VersionData currentUpdateVersionData = UpdatesToDownload[0];
                // The entry is removed before downloading, so it is not retried if the download
                // fails.
                UpdatesToDownload.RemoveAt( 0 );

                using (UpdateWWW = new WWW( currentUpdateVersionData.DownloadLocation )) {
                    Instance.inProgressWWWCount++;
                    yield return UpdateWWW;

                    bool foundError = false;
                    // If UpdateWWW was cleared while waiting, or the request reports an error, the
                    // rest of the queue is dropped.
                    if (UpdateWWW == null)
                        UpdatesToDownload.Clear();
                    else try {
                        // foundError is true only for a request that finished without an error. It
                        // gates the file write below.
                        if (UpdateWWW.error == null) foundError = true;
                        else UpdatesToDownload.Clear();
                    } catch {
                        UpdatesToDownload.Clear();
                    }

                    // Setting HasCanceledUpdate discards the downloaded bytes without writing
                    // them.
                    if (foundError && !HasCanceledUpdate) {
                        if (UpdateWWW.error == null) {
                            //UpdateWWW.bytes now has the data from the file.
                            using (FileStream fs = new FileStream( UpdateCacheFolder + currentUpdateVersionData.VersionNumber + ".zip", FileMode.Create )) {
                                // FileMode.Create replaces any existing zip with the same version
                                // number.
                                fs.Write( UpdateWWW.bytes, 0, UpdateWWW.bytes.Length );
                                fs.Close();
                            }
                            DownloadedUpdates.Add( currentUpdateVersionData );
                        } else
                            UpdatesToDownload.Clear();
                    }
                }
                Instance.inProgressWWWCount--;
                // Clearing this lets the next call start the following download.
                UpdateWWW = null;
            }
        }
    }
    #endregion

    private sealed partial class py {
        /// <summary>
        /// Screen position used for the quest tooltip.
        /// </summary>
        public int tooltipX;
        public int tooltipY;

        /// <summary>
        /// Returns false without drawing anything during combat, in observer mode, or with fewer
        /// than two quests. Otherwise it shows the tooltip for CurrentQuests[1] and returns true.
        /// </summary>
        public bool HandleQuestOfferZone( ZenmevelMouseInput input ) {
            if ( World.Instance.CurrentCombat != null )
                return false;
            if ( World.Instance.CurrentQuests.Count <= 1 )
                return false;
            if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
                return false;

            ZenmevelGUIManager.Instance.AddLineToNextTooltip( World.Instance.CurrentQuests[1].GetQuestName().ToUpper() + "\n\n" + World.Instance.CurrentQuests[1].GetQuestDescription(),
                TooltipLinePriorityType.Normal, tooltipX, tooltipY, TooltipAnchoringType.TopLeftAlign, 850 );

            // A first left click opens a popup with accept, cancel and reject buttons. The cancel
            // button has no handler.
            if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent ) {
                TriConfirmPopup popup = TriConfirmPopup.Instance;
                string acceptTitle = Language.Current.GetValue( "AcceptThisQuest" );
                string acceptBody = Language.Current.GetValue( "AcceptThisQuest_Start" ) + "\n\n" + World.Instance.CurrentQuests[1].GetQuestName() + "\n" + World.Instance.CurrentQuests[1].GetQuestDescription();
                popup.Show( acceptTitle, acceptBody,
                    new ZenmevelButtonClickDelegate( ( bool accepted ) => {
                        // The list may have changed before the click, so each callback checks the
                        // count again.
                        if ( World.Instance.CurrentQuests.Count <= 1 )
                            return;
                        World.Instance.CurrentQuests[1].StartCombatFromQuest();
                    } ),
                    null,
                    new ZenmevelButtonClickDelegate( ( bool rejected ) => {
                        if ( World.Instance.CurrentQuests.Count <= 1 )
                            return;
                        // Rejecting asks for a second confirmation. Only then is the quest failed
                        // as Rejected and removed.
                        ConfirmPopup rejectPopup = ConfirmPopup.Instance;
                        string rejectTitle = Language.Current.GetValue( "RejectThisQuest" );
                        string rejectBody = Language.Current.GetValue( "RejectThisQuest_Start" ) + "\n\n" + World.Instance.CurrentQuests[1].GetQuestName() + "\n" + World.Instance.CurrentQuests[1].GetQuestDescription();
                        rejectPopup.Show( rejectTitle, rejectBody,
                            new ZenmevelButtonClickDelegate( ( bool confirmed ) => {
                                if ( World.Instance.CurrentQuests.Count <= 1 )
                                    return;
                                World.Instance.CurrentQuests[1].DoExpiredOrFailedLogic( false, QuestEndType.Rejected );
                                World.Instance.CurrentQuests.RemoveAt( 1 );
                            } ),
                            null );
                    } ),
                    Language.Current.GetValue( "QuestOK" ), Language.Current.GetValue( "QuestCancel" ), Language.Current.GetValue( "QuestReject" ) );
            }
            return true;
        }
    }
}
