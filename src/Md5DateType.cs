/// <summary>
/// Type tag of a parameter in SMSG_ERROR_MESSAGE: 0 is a number, 1 a string, 2 a string key.
/// </summary>
public enum Md5DateType
{
	MD5_STRING = 1,
	MD5_BINARY = 2,
}
