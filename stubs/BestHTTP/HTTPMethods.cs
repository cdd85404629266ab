// Replacement for BestHTTP's HTTPMethods: the HTTP verbs a request can use.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
