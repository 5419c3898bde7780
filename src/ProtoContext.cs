/// <summary>
/// Wraps a context's model id, given directly as a Guid or read from a Context through ModelID.
/// </summary>
public class ProtoContext
{
	public System.Guid ModelId;

	public ProtoContext(System.Guid mg)
	{
		ModelId = mg;
	}

	public ProtoContext(Context c) : this(c.ModelID())
	{
	}

	public ProtoContext()
	{
	}
}
