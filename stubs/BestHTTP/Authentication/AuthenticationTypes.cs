// Replacement for BestHTTP's AuthenticationTypes, named by the real Credentials class in src/BestHTTP.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown
    }
}
