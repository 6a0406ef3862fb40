///////////////////////////////////////////////////////////////
// 標準
///////////////////////////////////////////////////////////////
using System.Collections.Generic;

///////////////////////////////////////////////////////////////
//SocialityInfo
///////////////////////////////////////////////////////////////
public class SocialityInfo
{
	/// <summary>
	/// Only field initializers run in these classes; every other value comes from the code that
	/// fills the object.
	/// </summary>
	public int			iconId			= 0;
	public uint 		guid			= 0;
	/// <summary>
	/// Strings start as String.Empty rather than null, the same as in the other classes here.
	/// </summary>
	public string 		name			= System.String.Empty;
	/// <summary>
	/// Stored as a byte, so levels range from 0 to 255.
	/// </summary>
	public byte 		level			= 0;
    public int          relation        = 0;
    public string       tips			= System.String.Empty;
	/// <summary>
	/// Has no initializer, so it starts at the byte default of 0.
	/// </summary>
	public byte			online;
	/// <summary>
	/// Starts at 0 here, while NearSocialityInfo and PersonalSocialityInfo start sex at 1.
	/// </summary>
	public byte 		sex				= 0;
	public uint			attention		= 0;
    public uint         passedTime      = 0;         //社交列表
	public int			dancedTime		= 0;
	public int 			lastOfflineTime	= 0;
}
///////////////////////////////////////////////////////////////
//NearSocialityInfo
///////////////////////////////////////////////////////////////
public class NearSocialityInfo
{
	public int			iconId			= 0;
	public uint 		guid			= 0;
	public string 		name			= System.String.Empty;
	public byte 		level			= 0;
	/// <summary>
	/// Stored as a double; this class does no unit conversion.
	/// </summary>
	public double		distance		= 0;
	public uint			attention		= 0;
	public byte 		sex				= 1;
    public string       tips				= System.String.Empty;
}
///////////////////////////////////////////////////////////////
//IntroduceSocialityInfo
///////////////////////////////////////////////////////////////
public class IntroduceSocialityInfo
{
	public int			iconId			= 0;
	public uint 		guid			= 0;
	public string 		name			= System.String.Empty;
	public byte 		level			= 0;
    public string       tips				= System.String.Empty;
	public byte 		sex				= 0;
	public uint			attention		= 0;
}
///////////////////////////////////////////////////////////////
//VistorInfo 来访者简介
///////////////////////////////////////////////////////////////
public class VistorInfo
{
	public int			iconId			= 0;
	public uint 		guid			= 0;
	public string 		name			= System.String.Empty;
	public byte 		sex				= 0;
	/// <summary>
	/// A plain int that this class never converts or checks.
	/// </summary>
	public int 			time			= 0;
}
///////////////////////////////////////////////////////////////
//ImpressInfo
///////////////////////////////////////////////////////////////
public class ImpressInfo
{
	public uint 	guid			= 0;
	public string 	name			= System.String.Empty;
	public string 	impress			= System.String.Empty;		
}
///////////////////////////////////////////////////////////////
//PersonalSocialityInfo
///////////////////////////////////////////////////////////////
public class PersonalSocialityInfo
{
	public int			iconId			= 0;
	public uint 		guid			= 0;
	public string 		name			= System.String.Empty;
	public byte 		level			= 0;
	/// <summary>
	/// The only 64-bit numeric field among these classes.
	/// </summary>
	public long 		exp				= 0;
	public string 		tips			= System.String.Empty;
	public byte 		sex				= 1;
	public uint			dancingSkill	= 0;
	public string		band			= System.String.Empty;
	public string		postion			= System.String.Empty;
	public string		mate			= System.String.Empty;
	public uint			attention		= 0;
	public uint			pop				= 0;			
	
	public string		mood1			= System.String.Empty;			
	/// <summary>
	/// Mood times are kept as strings, so any parsing or formatting is left to the code that fills
	/// or shows them.
	/// </summary>
	public string		moodTime1		= System.String.Empty;	
	
	public string		mood2			= System.String.Empty;			
	public string		moodTime2		= System.String.Empty;	
	
	
	/// <summary>
	/// Each object builds its own empty lists when constructed, so on a new object they are not
	/// null and are not shared with other instances.
	/// </summary>
	public List<VistorInfo>		vistorList	= new List<VistorInfo>();	
	public List<ImpressInfo>	impressList	= new List<ImpressInfo>();
	/// <summary>
	/// Holds AssetData records, the same item type that carries the type mapping and expiry logic.
	/// </summary>
	public List<AssetData>		wishList	= new List<AssetData>();
}
