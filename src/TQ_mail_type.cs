/// <summary>
/// Mail type byte of SMSG_SYSTEM_MAIL.
/// </summary>
public enum TQ_mail_type
{
	FRIEND_REQUEST = 1,
}
