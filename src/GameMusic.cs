/*
 * Loads a music file from disk with a WWW request that runs as a coroutine on the main camera
 * logic object, then clones the game's music prefab, registers it in the game's audio object list
 * and binds the loaded clip to its AudioSource. Callers then drive playback through EnsurePlaying,
 * which steps the fade-in, applies the volume and detects when play has ended, while Pause and
 * Stop act on the same source. Until loading has produced a ready clip, EnsurePlaying, Pause and
 * Stop return early because CheckBeforeUse fails. Destroy releases the clip, source, object and
 * request, and gives back the in-progress request count.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class GameMusic
{
    /// <summary>
    /// Counters shared by all instances: requests started, and requests that ended without a usable
    /// clip.
    /// </summary>
    public static int LoadedMusicWWWs = 0;
    public static int LoadedMusicWWWErrors = 0;
    
    public MusicType MusicType;
    public string PartialFilename = "";
    public string FullFilename = "";
    public AudioClip Clip = null;
    public GameObject SourceObject = null;
    public AudioSource Source = null;
    public WWW www = null;
    
    public float FadeInPercent = 0;
    public float FadeInIncrement = 0;
    
    public bool HasStartedPlaying = false;
    public bool HasFinishedPlaying = false;
    private bool isPaused = false;
    
    public GameMusic( string FullFilename, MusicType MusicType, float FadeInPercent, float FadeInIncrement )
    {
        this.FullFilename = FullFilename;
        this.MusicType = MusicType;
        // Every occurrence of the current directory and of ".ogg" is removed, not only a leading
        // directory or a trailing extension.
        this.PartialFilename = FullFilename.Replace( Configuration.CurrentDirectory, "" ).Replace( ".ogg", "" );
        
        this.FadeInPercent = FadeInPercent;
        this.FadeInIncrement = FadeInIncrement;
        
        // Nothing has been created yet, so Destroy finds no resources, and the instance stays
        // without a source, so every playback call returns early.
        if ( Game.HasHadPThreadError )
        {
            Destroy();
            return;
        }
        // A missing file is only reported; with no coroutine started the source stays null and the
        // object never plays.
        if ( !File.Exists( FullFilename ) )
        {
            ZenmevelDebugging.TellTheDeveloper( "Missing music file: " + FullFilename );
            return;
        }
        
        // The constructor returns before the clip exists, and the load finishes on a later frame.
        MainCameraLogic.Instance.StartCoroutine( this.LoadMusicAsyncInner() );
    }
    
    private IEnumerator LoadMusicAsyncInner()
    {
        www = new WWW( "file://" + FullFilename );
        GameMusic.LoadedMusicWWWs++;
        // This count is only decremented in Destroy, and only while www is still set.
        Game.Instance.inProgressWWWCount++;
        yield return this.www;
        if ( this.www == null )
        {
                GameMusic.LoadedMusicWWWErrors++;
                Destroy();
        }
        else if ( this.www.error == "" || this.www.error == null )
        {
            // Unity's GetAudioClip(threeD, stream) with these arguments gives a non-3D clip that
            // streams its data.
            Clip = www.GetAudioClip( false, true );

            //First, we should instantiate the sound object and attach the audio source to it and set up the audio source
            SourceObject = (GameObject)GameObject.Instantiate( Game.Instance.musicObj );
            Game.Instance.audioObjects.Add( SourceObject );
            Source = (AudioSource)SourceObject.GetComponent("AudioSource");
            Source.clip = Clip;
            Source.priority = 0;
            // Priority 0 is Unity's highest audio priority, and a pan level of 0 makes the source
            // play fully 2D.
            Source.panLevel = 0f;
        }
        else
        {
                ZenmevelDebugging.ZenmevelDebugLog( www.error, Verbosity.Displayed );
                GameMusic.LoadedMusicWWWErrors++;
                Destroy();
        }
    }
    
    /// <summary>
    /// Fails while the coroutine is still loading, after a failed load and after Destroy, since
    /// each of these leaves Source or its clip missing or not ready.
    /// </summary>
    private bool CheckBeforeUse()
    {
        return this.Source != null
        && this.Source.clip != null
        && this.Source.clip.isReadyToPlay;
    }
    
    /// <summary>
    /// Steps toward full volume and clamps at 1, e.g. 0.95 with an increment of 0.1 gives 1.05,
    /// stored as 1; with an increment of 0 the fade never advances.
    /// </summary>
    public void IncrementFadeIn()
    {
        if ( FadeInPercent >= 1f )
            return;
        
        FadeInPercent += FadeInIncrement;
        
        if ( FadeInPercent > 1f )
            FadeInPercent = 1f;
    }
    
    public void EnsurePlaying()
    {
        if ( !CheckBeforeUse() ) return;
        
        IncrementFadeIn();
        SetVolume();
        
        Source.loop = true;
        
        // Once play has started and is not paused, this call only watches: a source that is no
        // longer playing marks the music as finished.
        if ( HasStartedPlaying && !isPaused )
        {
            if ( !Source.isPlaying )
                HasFinishedPlaying = true;
            
            return;
        }
        else
        {   
            // Reached on the first ready call or after Pause, so playback starts or resumes here.
            isPaused = false;
            HasStartedPlaying = true;
            if ( !Source.isPlaying )
                Source.Play();
        }
    }
    
    public void SetVolume()
    {        
        float VolumeToUse;
        // The fade scales the configured music volume, e.g. 0.8 at a fade of 0.5 gives 0.4; the
        // source is written only when the value differs.
        if ( FadeInPercent >= 1f )
            VolumeToUse = Game.Instance.GameSettings.EffectiveMusicVolume;
        else
            VolumeToUse = Game.Instance.GameSettings.EffectiveMusicVolume * FadeInPercent;
            
        if ( Source.volume != VolumeToUse )
            Source.volume = VolumeToUse;
    }
    
    public void Pause( float FadeInPercent )
    {
        // Stored before the readiness check, so a later EnsurePlaying fades from this value even
        // if nothing was playing.
        this.FadeInPercent = FadeInPercent;
        
        if ( !CheckBeforeUse() ) return;
        if ( !Source.isPlaying ) return;
        
        SetVolume();
        
        isPaused = true;
        Source.Pause();
    }
    
    public void Stop()
    {
        if ( !CheckBeforeUse() ) return;
        if ( !Source.isPlaying ) return;
        
        Source.Stop();
    }
    
    /// <summary>
    /// Each reference is nulled after release, so a second call only repeats a Stop that returns
    /// early; exceptions from Stop and Dispose are swallowed so that the remaining cleanup still
    /// runs.
    /// </summary>
    public void Destroy()
    {
        try
        {
            Stop();
        }
        catch
        {
            //ignore
        }
        if ( Clip != null )
        {
            UnityEngine.Object.Destroy( Clip );
            Clip = null;
        }
        if ( Source != null )
        {
            UnityEngine.Object.Destroy( Source );
            Source = null;
        }
        if ( SourceObject != null )
        {
            Game.Instance.audioObjects.Remove( SourceObject );
            UnityEngine.Object.Destroy( SourceObject );
            SourceObject = null;
        }
        if ( www != null )
        {
            try
            {
                www.Dispose();
            }
            catch
            {
                //ignore
            }
            Game.Instance.inProgressWWWCount--;
            www = null;
        }
    }
    
}
