/*
 * Sends form posts to a fixed web service endpoint and hands the response text to a delegate
 * supplied by the caller. InvokeWebService starts a coroutine on the main camera logic. The
 * coroutine builds the form, waits for the request, and then either calls the delegate or counts
 * the failure and shows a generic error popup with the details. Static counters track started and
 * failed requests, and the game's in-progress count is raised while a request is pending.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class ZenmevelWebServices
{
    public static ZenmevelWebServices Instance = new ZenmevelWebServices();

    /// <summary>
    /// These counts only grow: every started request and every failure adds one, and nothing in
    /// this class resets them.
    /// </summary>
    public static int LoadedWebServiceWWWs = 0;
    public static int LoadedWebServiceWWWErrors = 0;

    private ZenmevelWebServices()
    {
        
    }

    const string LOCAL_WEBSERVICE_TARGET = "http://localhost:53231/MainTarget.aspx";
    const string DEPLOYED_WEBSERVICE_TARGET = "http://webservices.example/WebServices/MainTarget.aspx";
    const bool USE_LOCAL_WEBSERVICE_TARGET = false;
    const string ACTUAL_WEBSERVICE_TARGET = DEPLOYED_WEBSERVICE_TARGET;


    //use the delegate thing to get a return value from this.  
    public void InvokeWebService( string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate )
    {
        // After a PThread error the request is dropped without calling the delegate.
        if ( Game.HasHadPThreadError )
            return;

        MainCameraLogic.Instance.StartCoroutine( InvokeWebServiceResultInner( ServiceName, FormData, ResultHandlingDelegate ) );
    }

    private IEnumerator InvokeWebServiceResultInner( string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate )
    {
        // Every post carries ServiceName and GameVersion, and the caller's fields follow; FormData
        // may be null.
        WWWForm form = new WWWForm();
        form.AddField( "ServiceName", ServiceName );
        form.AddField( "GameVersion", Game._GameVersion.ToString() );

        if ( FormData != null )
        {
            foreach ( Pair<string, string> pair in FormData )
            {
                form.AddField( pair.LeftItem, pair.RightItem );
            }
        }

        const string FinalUrl = ACTUAL_WEBSERVICE_TARGET;

        WWW www = new UnityEngine.WWW( FinalUrl, form );

        ZenmevelWebServices.LoadedWebServiceWWWs++;
        Game.Instance.inProgressWWWCount++;

        try
        {
            // Suspends the coroutine until the request completes or fails.
            yield return www;

            bool succeeded = true;
            string errorString = null;
            try
            {
                // With no delegate, the response and any error go unchecked and no popup appears.
                if ( ResultHandlingDelegate != null )
                {
                    if ( www.error != null && www.error != "" )
                    {
                        succeeded = false;
                        errorString = www.error;
                        ZenmevelWebServices.LoadedWebServiceWWWErrors++;
                    }
                    else
                        ResultHandlingDelegate( www.text );
                }
            }
            catch ( Exception ex )
            {
                // An exception thrown by the delegate is counted as a failure, written to the
                // error file, and shown in the popup.
                ZenmevelWebServices.LoadedWebServiceWWWErrors++;
                succeeded = false;
                errorString = ex.ToString();
                Configuration.WriteToErrorFile( "WebServiceErrors.txt", "Web Service Error", errorString );
            }
            if ( !succeeded )
                Game.Instance.ShowInternalPopup( Language.Current.GetValue( "GenericInternetWebServiceErrorHeader" ), Language.Current.GetValue( "GenericInternetWebServiceErrorText" ) + "\n\n" + errorString );
            Game.Instance.inProgressWWWCount--;
        }
        finally
        {
            // Runs when the iterator finishes or is disposed, and releases the request.
            www.Dispose();
        }
    }
}
