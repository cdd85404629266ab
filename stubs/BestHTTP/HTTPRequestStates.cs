// Replacement for BestHTTP's HTTPRequestStates: where a request is in its life; Finished and the ones after it are final.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
