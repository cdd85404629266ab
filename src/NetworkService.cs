/*
 * Sends token-authenticated HTTP requests with a 240 second timeout and reports the results
 * through callbacks. SendRequest hands the caller a success flag and the raw response.
 * SendRequestOnDownloadData writes the response body to disk. Server errors and full disks are
 * also raised through the two Action properties.
 */
using BestHTTP;
using System;
using System.IO;
using UnityEngine;

public class NetworkService : INetworkService
{
    public Action ServerUnavailable { get; set; }
    public Action NotEnoughDiskSpace { get; set; }

    private float _connectTimeout = 240f;

    public NetworkService()
    {
    }

    public void SendRequest(string url, Action<bool, INetworkResponse> onComplete)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), (req, response) =>
        {
            bool isSuccess = false;
            // Success needs both a finished request and a success status; a 502 also raises
            // ServerUnavailable before the caller's callback runs.
            if (req.State == HTTPRequestStates.Finished)
            {
                if (response.IsSuccess)
                {
                    isSuccess = true;
                }
                else
                {
                    if (response.StatusCode == 502)  //Bad Gateway
                    {
                        OnServerUnavailable();
                    }
                }
            }
            if (onComplete != null)
            {
                onComplete(isSuccess, response);
            }
        });

        request.AddField("api_token", Config.API_TOKEN);

        request.Timeout = TimeSpan.FromSeconds(_connectTimeout);

        request.Send();
    }

    public void SendRequestOnDownloadData(string url, string path, string objectName, Action<bool> onCompleted)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), (req, response) =>
        {
            bool isSuccess = false;

            // Only a finished, successful response is written; error and timeout states skip to
            // cleanup with false.
            if (req.State == HTTPRequestStates.Finished && response.IsSuccess)
            {
                try
                {
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);

                    // The path and name are joined as plain strings, so path needs its trailing
                    // separator.
                    File.WriteAllBytes(path + objectName, response.Data);

                    isSuccess = true;
                }
                catch (IOException e) when (e.HResult == 28 || (e.HResult & 0xFFFF) == 0x70) // ENOSPC, ERROR_DISK_FULL
                {
                    if (NotEnoughDiskSpace != null)
                        NotEnoughDiskSpace();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // Any other failed write (access denied, a bad path) reports false like a failed download.
                }
            }
            else if (req.State == HTTPRequestStates.Error || req.State == HTTPRequestStates.TimedOut)
            {
                isSuccess = false;
            }

            // The request is disposed and unused assets are released before the callback whatever
            // the outcome, so the callback gets only the flag.
            req.Dispose();

            Resources.UnloadUnusedAssets();

            if (onCompleted != null)
                onCompleted(isSuccess);
        });

        request.AddField("api_token", Config.API_TOKEN);

        request.Timeout = TimeSpan.FromSeconds(_connectTimeout);

        request.Send();        
    }

    private void OnServerUnavailable()
    {
        if (ServerUnavailable != null)
            ServerUnavailable();
    }
}
