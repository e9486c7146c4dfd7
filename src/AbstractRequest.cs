/// <summary>
/// A request to the lobby server: its JSON body and the endpoint it is posted to.
/// </summary>
public abstract class AbstractRequest
{
	public abstract string Serialize ();

	public abstract string url { get; }
}
