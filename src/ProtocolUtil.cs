/// <summary>
/// Values the server sends in its replies.
/// </summary>
public static class ProtocolUtil
{
	/// <summary>
	/// _essenceState of an event essence: 1 own production (making), 2 invited and not occupied
	/// yet (production completed), 3 invited and occupied.
	/// </summary>
	public enum InviteEventEssenceState
	{
		Making = 1,
		Completed = 2,
		Occupied = 3,
	}
}
