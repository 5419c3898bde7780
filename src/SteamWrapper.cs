/// <summary>
/// Handed to every event script as the global Steam. The game calls nothing on it, so it holds
/// nothing.
/// </summary>
public class SteamWrapper
{
}
