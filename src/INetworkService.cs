using System;

/// <summary>
/// What DataLoader needs from the network layer: plain requests, downloads to disk, and the two
/// failures it forwards.
/// </summary>
public interface INetworkService
{
    Action ServerUnavailable { get; set; }
    Action NotEnoughDiskSpace { get; set; }

    void SendRequest(string url, Action<bool, INetworkResponse> onComplete);
    void SendRequestOnDownloadData(string url, string path, string objectName, Action<bool> onCompleted);
}
