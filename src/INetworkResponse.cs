/// <summary>
/// The body of a finished request, as DataLoader reads it.
/// </summary>
public interface INetworkResponse
{
    string DataAsText { get; }
}
