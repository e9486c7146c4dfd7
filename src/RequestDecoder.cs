/// <summary>
/// Base of the records read from the server with their own static Deserialize.
/// </summary>
public abstract class RequestDecoder<T>
{
	public abstract string Serialize ();

	/// <summary>
	/// Called on the new instance once all of its fields are read.
	/// </summary>
	protected void OnDeserialized ()
	{
	}
}
