using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;

public class GameAmbientTrack
{
    public string PartialFilename = "";
    public string FullFilename = "";
    public AudioClip Clip = null;
    public GameObject SourceObject = null;
    public AudioSource Source = null;
    public WWW www = null;
    public float FadeInPercent = 0f; //100% = full volume
    public float FadeInIncrement = 0f; //e.g. 2 sources will have 50% each
    public bool HasStarted = false;

    public static int LoadedAmbientWWWs = 0;
    public static int LoadedAmbientWWWErrors = 0;
    public GameAmbientTrack( string PartialFilename, float FadeInPercent, float FadeInIncrement )
    {
        this.PartialFilename = PartialFilename;
        this.FullFilename = Configuration.CurrentDirectory + "/Sounds/" + this.PartialFilename + ".ogg";
        this.FadeInPercent = FadeInPercent;
        this.FadeInIncrement = FadeInIncrement;

        // Once the audio system has failed, no file is loaded and the track is torn down straight
        // away, leaving it with no Source so every later call returns early.
        if ( Game.HasHadPThreadError )
        {
            this.Destroy();
            return;
        }

        // A missing file only logs a message; the track stays with no Source, so EnsurePlaying
        // does nothing and HasCompleted stays false.
        if ( !System.IO.File.Exists( FullFilename ) )
        {
            ZenmevelDebugging.TellTheDeveloper( "Missing ambient sounds file: " + FullFilename );
            return;
        }

        MainCameraLogic.Instance.StartCoroutine( this.LoadMusicAsyncInner() );
    }
    IEnumerator LoadMusicAsyncInner()
    {
        this.www = new WWW( "file://" + FullFilename );
        // Both counters go up before the load finishes; Destroy is what brings inProgressWWWCount
        // back down.
        LoadedAmbientWWWs++;
        Game.Instance.inProgressWWWCount++;

        yield return this.www;

        if ( this.www == null )
        {
            LoadedAmbientWWWErrors++;
            this.Destroy();
        }
        else if ( this.www.error == "" || this.www.error == null )
        {
            // Playback is held back until the clip reports it is ready, through CheckBeforeUse.
            Clip = this.www.GetAudioClip( false );
            SourceObject = (GameObject)UnityEngine.Object.Instantiate( Game.Instance.musicObj );
            Game.Instance.audioObjects.Add( SourceObject );

            Source = (AudioSource)SourceObject.GetComponent( "AudioSource" );
            Source.clip = Clip;
            // A priority of 0 ranks highest, so this source goes silent rather than being culled
            // when out of range.
            Source.priority = 0; //inaudible items go silent instead of get culled
            Source.panLevel = 0; //no pan, can be heard everywhere equally
            Source.loop = false;
        }
        else
        {
            ZenmevelDebugging.ZenmevelDebugLog( this.www.error, Verbosity.Displayed );
            LoadedAmbientWWWErrors++;
            this.Destroy();
        }
    }

    /// <summary>
    /// Every playback method calls this first, so a track that failed to load or is still loading
    /// is silently ignored.
    /// </summary>
    private bool CheckBeforeUse()
    {
        return Source != null && Source.clip != null && Source.clip.isReadyToPlay;
    }

    /// <summary>
    /// FadeInPercent runs from 0 to 1, not 0 to 100; e.g. 0.5 with an increment of 0.6 is clamped
    /// to 1.
    /// </summary>
    public void IncrementFadeIn()
    {
        if ( this.FadeInPercent >= 1f )
            return;

        this.FadeInPercent += this.FadeInIncrement;

        if ( this.FadeInPercent > 1f )
            this.FadeInPercent = 1f;
    }

    public void EnsurePlaying()
    {
        if ( !CheckBeforeUse() )
            return;

        // Playback starts only once per track; later calls do nothing even if the clip has since
        // stopped.
        if ( HasStarted )
            return;
        HasStarted = true;

        IncrementFadeIn();

        SetVolume();

        if ( !Source.isPlaying )
            Source.Play();
    }
    public void SetVolume()
    {
        float newVol = 0;

        // The volume is always the voice-track volume times 1.4 and does not use FadeInPercent;
        // e.g. a setting of 0.5 gives 0.7.
        newVol = Game.Instance.GameSettings.EffectiveVoiceTrackVolume * 1.4f;


        if ( Source.volume != newVol )
            Source.volume = newVol;
    }

    /// <summary>
    /// True only after the track has started and the source has stopped, so a track that never
    /// became ready never counts as finished.
    /// </summary>
    public bool HasCompleted
    {
        get
        {
            if ( !CheckBeforeUse() )
                return false;

            if ( !HasStarted )
                return false;

            if ( !Source.isPlaying )
                return true;

            return false;
        }
    }

    /// <summary>
    /// The fade value is stored even when nothing is playing, so it is kept for later use.
    /// </summary>
    public void Pause( float FadeInPercent )
    {
        this.FadeInPercent = FadeInPercent;

        if ( !CheckBeforeUse() )
            return;

        if( !Source.isPlaying )
            return;

        this.SetVolume();
        Source.Pause();
    }
    public void Stop()
    {
        if ( !CheckBeforeUse() )
            return;

        if ( !Source.isPlaying )
            return;

        Source.Stop();
    }
    /// <summary>
    /// Stop is wrapped because the source may already be destroyed or the audio system may have
    /// failed; cleanup must go on anyway.
    /// </summary>
    public void Destroy()
    {
        try
        {
            this.Stop();
        }
        catch
        {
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

        // Removed from the shared list before destruction so the list holds no destroyed objects.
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
            }
            // Matches the increment made when loading began, so each WWW is counted down exactly
            // once.
            Game.Instance.inProgressWWWCount--;
            www = null;
        }
    }
}

public class ExcelExport
{
    public static void ExportExcel( string FileName, ExcelDataTable Table, ushort WidthOfFirstColumn,
            ushort WidthOfAllOtherColumns, ushort HeightOfFirstRow )
    {
        // An empty table writes nothing and leaves any existing file in place.
        if ( Table.Rows.Count == 0 )
            return;

        // Any existing file is deleted first so the workbook is saved as a new file.
        if ( System.IO.File.Exists( FileName ) )
            System.IO.File.Delete( FileName );

        ExcelLibrary.SpreadSheet.Workbook workbook = new ExcelLibrary.SpreadSheet.Workbook();
        ExcelLibrary.SpreadSheet.Worksheet worksheet = new ExcelLibrary.SpreadSheet.Worksheet( Table.TableName );

        // Row and column indexes are ushort, so a table past 65535 rows or columns wraps back to
        // 0.
        ushort row = 0;
        ushort col = 0;

        foreach ( ExcelDataRow thisRow in Table.Rows )
        {
            col = 0;
            foreach ( ExcelDataCell thisCell in thisRow.Cells )
            {
                worksheet.Cells[row, col] = new ExcelLibrary.SpreadSheet.Cell( thisCell.Text );

                // Column widths are set only from the cells of the first row, so columns that
                // appear only in later rows keep their default width.
                if ( row == 0 )
                {
                    if ( col == 0 )
                        worksheet.Cells.ColumnWidth[col] = WidthOfFirstColumn;
                    else
                        worksheet.Cells.ColumnWidth[col] = WidthOfAllOtherColumns;
                }
                col++;
            }

            if ( row == 0 )
                worksheet.Cells.Rows[0].Height = HeightOfFirstRow;

            row++;
        }

        workbook.Worksheets.Add( worksheet );

        workbook.Save( FileName );
    }
}

public class ExcelDataTable
{
    public List<ExcelDataRow> Rows = new List<ExcelDataRow>();
    public string TableName;

    public ExcelDataRow AddRow()
    {
        ExcelDataRow result = new ExcelDataRow();
        this.Rows.Add( result );
        return result;
    }
}
public class ExcelDataRow
{
    public List<ExcelDataCell> Cells = new List<ExcelDataCell>();

    public ExcelDataCell AddCell( string Text, string Style )
    {
        ExcelDataCell result = new ExcelDataCell( Text, Style );
        this.Cells.Add( result );
        return result;
    }
}
public class ExcelDataCell
{
    public string Text;
    public string Style;

    public ExcelDataCell( string Text, string Style )
    {
        this.Text = Text;
        this.Style = Style;
    }
}




/// <summary>
/// Wraps the code up into .NET streams that do all the low-level work
/// of writing and reading the files.
/// </summary>
public class Compressor
{
    public static void CompressStringGZipToFile( string Filename, string Text )
    {

        // FileMode.Create truncates an existing file of the same name.
        using ( FileStream compressed = new FileStream( Filename, System.IO.FileMode.Create ) )
        {
            // add compression
            // .NET classes close streams by default
            using ( Ionic.Zlib.GZipStream zipStream = new Ionic.Zlib.GZipStream( compressed, Ionic.Zlib.CompressionMode.Compress ) )
            {
                using ( StreamWriter output = new StreamWriter( zipStream ) )
                    output.Write( Text );

            }
        }
    }
    /// <summary>
    /// Decompresses the GZip data in a file, and returns all of it
    /// Note that you MUST have only been using GzipStreams in order to be able to do this.
    /// </summary>
    /// <param name="Filename"></param>
    /// <returns></returns>
    public static string ReadStringGZipFromFile( string Filename )
    {
        // A missing file returns an empty string instead of throwing.
        if ( !System.IO.File.Exists( Filename ) )
            return "";

        string result;
        using ( System.IO.FileStream readStream = new System.IO.FileStream( Filename, System.IO.FileMode.Open ) )
        {
            using ( Ionic.Zlib.GZipStream unzipStream = new Ionic.Zlib.GZipStream( readStream, Ionic.Zlib.CompressionMode.Decompress ) )
            {
                using ( StreamReader input = new StreamReader( unzipStream ) )
                    result = input.ReadToEnd();
            }
        }

        return result;
    }

    /// <summary>
    /// Compresses a string (normally of XML), and prefixes with a 4-byte length
    /// so when it calls Decompress it knows how much memory to allocate.
    /// Returns a base 64, encoded string of the result, so it is easier to save/store, and
    /// so can be read from a file with no endianness issues etc.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="IsOptional">If true, it will prepend a "0" on the string if it is uncompressed, or a "1" if it is compressed -- the decompressor will autodetect this</param>
    public static String CompressStringGZip( string text, bool IsOptional )
    {
        if ( text == null )
            text = "";
        if ( IsOptional )
        {
            // Text under 2000 characters is returned as "0" plus the text unchanged, e.g. "abc"
            // becomes "0abc"; longer text gets a "1" before the Base64.
            if ( text.Length < 2000 )
                return "0" + text; //not worth it until you're over 2k
        }
        // there is no "BytesOf" in C#, so must encode text first
        var encoding = new System.Text.UTF8Encoding(); // encoding object
        var t = encoding.GetBytes( text ); // now t holds data as bytes
        byte[] compressed;

        using ( MemoryStream compressedData = new MemoryStream() )
        {
            // The third argument leaves compressedData open after the GZip stream closes, so its
            // length and bytes can still be read below.
            using ( var zipStream = new Ionic.Zlib.GZipStream( compressedData, Ionic.Zlib.CompressionMode.Compress, true ) )
            {
                zipStream.Write( t, 0, t.Length );
                // Closing the GZip stream flushes the final block and trailer; reading
                // compressedData before this would give incomplete data.
                zipStream.Close();
            }
            // Rewind to the start, since writing left the position at the end and Read would
            // return nothing.
            compressedData.Position = 0;
            compressed = new byte[compressedData.Length];
            compressedData.Read( compressed, 0, compressed.Length ); // after using, so compressedData will be fully written and intact
        }
        System.Diagnostics.Debug.WriteLine( "Compressed from " + t.Length + " to " + compressed.Length + ", or a ratio of " + (float)t.Length / compressed.Length );
        // preprend 4 bytes of length to allocate data, when we later decompress
        byte[] b2 = new byte[compressed.Length + 4];
        System.Buffer.BlockCopy( compressed, 0, b2, 4, compressed.Length );
        // The length prefix is the byte count of the UTF-8 data, not the character count, so
        // multi-byte text such as "é" (1 char, 2 bytes) still gets a buffer of the right size on
        // decompress.
        System.Buffer.BlockCopy( BitConverter.GetBytes( t.Length ), 0, b2, 0, 4 );

        string result = Convert.ToBase64String( b2 );
        if ( IsOptional )
            result = "1" + result;
        return result;
    }

    /// <summary>
    /// Converts the string to Base64 encoding, indicating to another computer
    /// how to decode the text back into unicode data.
    /// Always encodes it
    /// </summary>
    /// <returns></returns>
    public static string CompressStringGZip( string text )
    {
        return CompressStringGZip( text, false );
    }

    /// <summary>
    /// Decodes a Base64 encoded string, as produced by
    /// CompressStringGZip.
    /// Returns the original string.
    /// 
    /// Assumes the string is valid, doesn't do much checking beyond that
    /// </summary>
    /// <returns></returns>
    /// <param name="IsOptional">If true, it will check for a "1" or a "0" at the start of the string, indicating whether to uncompress it, or not to uncompress it</param>
    public static string DecompressStringGZip( string compressedText, bool IsOptional )
    {
        if ( IsOptional )
        {
            // With IsOptional the first character is a flag: '0' means the rest is plain text,
            // anything else is treated as Base64 of compressed data. An empty string here throws.
            char prefix = compressedText[0];
            compressedText = compressedText.Substring( 1 );
            if ( prefix == '0' )
                return compressedText;
        }

        // The first 4 bytes are the uncompressed UTF-8 length written by CompressStringGZip in
        // this machine's byte order, so the output buffer is sized from them and the rest is the
        // GZip data.
        var b1 = Convert.FromBase64String( compressedText );
        using ( var compressed = new MemoryStream() )
        {
            // get length to allocate first
            int size = BitConverter.ToInt32( b1, 0 ); //the first 4 bytes of data hold the desired memory stream length
            compressed.Write( b1, 4, b1.Length - 4 );


            // Getting the uncompressed size quickly is harder, since GZipStreams
            // don't give the information.
            var output = new byte[size];

            compressed.Position = 0;
            using ( var unzipStream = new Ionic.Zlib.GZipStream( compressed, Ionic.Zlib.CompressionMode.Decompress ) )
            {
                // A single Read fills the buffer from the length prefix.
                unzipStream.Read( output, 0, output.Length );
                unzipStream.Close();
            }

            return System.Text.Encoding.UTF8.GetString( output );
        }
    }
    /// <summary>
    /// Decodes a Base64 encoded string, as produced by
    /// CompressStringGZip.
    /// Returns the original string.
    /// 
    /// Assumes the string is valid, doesn't do much checking beyond that
    /// </summary>
    /// <returns></returns>
    public static string DecompressStringGZip( string compressedText )
    {
        return DecompressStringGZip( compressedText, false );
    }

    /// <summary>
    /// Converts the string to Base64 encoding, indicating to another computer
    /// how to decode the text back into unicode data.
    /// </summary>
    /// <returns></returns>
    public static string EncodeTo64( string text )
    {
        // An empty string is returned as is without encoding.
        if ( text == "" )
            return "";
        byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes( text );
        return Convert.ToBase64String( toEncodeAsBytes );
    }
    /// <summary>
    /// Decodes a Base64 encoded string, as produced by
    /// EncodeTo64.
    /// Returns the original string.
    /// 
    /// Assumes the string is valid, doesn't do much checking beyond that
    /// </summary>
    /// <returns></returns>
    public static string DecodeFrom64( string encodedText )
    {
        // An empty input gives an empty string without decoding.
        if ( encodedText == "" )
            return "";
        byte[] encodedDataAsBytes = Convert.FromBase64String( encodedText );
        return System.Text.Encoding.UTF8.GetString( encodedDataAsBytes );
    }


}
