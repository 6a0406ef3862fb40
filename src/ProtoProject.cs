/// <summary>
/// Values shared with the server protocol.
/// </summary>
public static class ProtoProject
{
	// 0 is male and 1 female, as everywhere else in the client (PortraitController, dgDancerController).
	public enum Gender
	{
		GENDER_MALE = 0,
		GENDER_FAMELE = 1,
	}
}
