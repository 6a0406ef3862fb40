/*
 * Parses avatar XML configs into nested Avatar, Part, Asset and Emotion records, and keeps every
 * loaded Avatar in the static avatarsList that the static lookups search. LoadConfig reads the
 * root avatar element and hands each part element to LoadPart. LoadPart passes each child to
 * LoadAsset together with the part's type, and LoadAsset passes the children of tex assets to
 * LoadEmotion. Most names, types and paths are lowercased at load, so later matching either relies
 * on that or lowercases both sides. A character's config must go through LoadConfig before lookups
 * by its id, name or asset ids can find anything.
 */
using System.Collections;
using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// avatar config
/// </summary>
public static class AvatarConfig
{
	public class Emotion
	{
		public string type;
		public string resName;
	}

	/// <summary>
	/// One selectable item of a part; which string fields LoadAsset fills depends on the owning
	/// part's type, and the fields it does not fill stay null.
	/// </summary>
	public class Asset
	{
		public int			id;
		public string		iconName;
		public string		replace;
		public string		tex;
		public string		texEyes;
		public string		texMouth;
		public string		mat;
		
		public string		resName;
		
		public string		legID;
		public string		legTex;
		public string		offset;
		public string		orientation;
		public string		effect;
		public string		effectNude;	//裸体状态时的effect
		public string		effectOffset;
		public string		effectOrientation;
		
		/// <summary>
		/// LoadAsset adds emotions here only for assets of tex parts; GetEmotionTypes and
		/// GetEmotion read this list.
		/// </summary>
		public ArrayList	emotionsList = new ArrayList();	//表情列表		
		
		/// <summary>
		/// Read from the avatar attribute; GetAvatarAssetList keeps just the assets where this is
		/// set.
		/// </summary>
		public bool		avatar;		//default is false
		/// <summary>
		/// LoadAsset sets this to false; GetDefaultAsset returns the first asset where it is true,
		/// or null.
		/// </summary>
		public bool		defAsset;
	
	}
	/// <summary>
	/// One customizable slot of an avatar, holding its assets in XML order.
	/// </summary>
	public class Part
	{		
		public string		name;
		public string		type;
		public string		bone;
		public string		subMesh;
		public string		skinMat;
		/// <summary>
		/// Stays 0 when the default attribute is absent or empty.
		/// </summary>
		public int			defaultId;
		
		public bool			avatarPart;		//default is false		
				
		public ArrayList	assetsList = new ArrayList();
		
		/// <summary>
		/// Builds a new list, in XML order, of the assets flagged avatar, leaving assetsList as it
		/// is.
		/// </summary>
		public ArrayList GetAvatarAssetList()
		{
			ArrayList arr = new ArrayList();
			foreach(Asset asset in this.assetsList)
			{
				if(!asset.avatar)
					continue;
				
				arr.Add(asset);
			}
			return arr;
		}
		
		public Asset GetDefaultAsset()
		{
			foreach(Asset asset in this.assetsList)
			{
				if(asset.defAsset)
					return asset;
			}
			return null;
		}
	}
	public class Avatar
	{
		public int			id;
		public string		characterName;
		public string		texPath;
		public string		meshPath;
		public string		matPath;
		public string		configFile;
		public string		skeleton;
		
		public ArrayList	partsList = new ArrayList();
		public ArrayList	creationPartsList = new ArrayList();
		
		/// <summary>
		/// 获取指定类型的部件
		/// </summary>
		public Part GetPartByType(string partType)
		{
			foreach (Part part in this.partsList)
			{
				// LoadPart stores types already lowercased, so only the argument needs lowering
				// here; the first matching part in XML order wins.
				if(part.type == partType.ToLower())
					return part;
			}
			
			return null;
		}
		
		/// <summary>
		/// Get part by name
		/// </summary>
		public Part GetPartByName(string partName)
		{
			foreach(Part part in this.partsList)
			{
				// Both sides are lowered because LoadPart keeps the part name in its original
				// case.
				if(part.name.ToLower() == partName.ToLower())
					return part;
			}
			
			return null;
		}
		
		/// <summary>
		/// Get base tex part
		/// </summary>
		public Part GetBaseTexPart()
		{	
			return GetPartByType("basetex");
		}
		
		//get emotion types in part list
		public ArrayList GetEmotionTypes()
		{
			// Collects distinct emotion types in first-seen order across all parts and assets; the
			// check is case-sensitive, so "Smile" and "smile" both end up in the result.
			ArrayList emtotionTypes = new ArrayList();
			
			foreach(Part part in this.partsList)
			{
				foreach(AvatarConfig.Asset asset in part.assetsList)
				{
					if(asset.emotionsList == null)
						continue;
					
					foreach(AvatarConfig.Emotion eMotion in asset.emotionsList)
					{
						bool isAdd = false;
						foreach(string type in emtotionTypes)
						{
							if(type == eMotion.type)
							{
								isAdd = true;
								break;
							}
						}
						
						if(!isAdd)
							emtotionTypes.Add(eMotion.type);
					}
				}
			}
			return emtotionTypes;
		}
		
		//get creation part list
		public ArrayList GetAvatarCreationPartsList()
		{
			ArrayList creationparts = new ArrayList();
			// LoadConfig stored these names lowercased; a name with no matching part is skipped,
			// so the result can be shorter than creationPartsList.
			foreach(string partName in creationPartsList)
			{
				Part partInfo = GetPartByName(partName);
				if(partInfo == null)
					continue;
				
				creationparts.Add(partInfo);
			}
			
			return creationparts;
		}
	}
	
	/// <summary>
	/// Every avatar loaded by LoadConfig, in load order; each static lookup scans it linearly and
	/// returns the first match.
	/// </summary>
	public static ArrayList avatarsList = new ArrayList();
	
	public static AvatarConfig.Avatar LoadConfig(string configFile)
	{
		// Only an earlier load of the same config is dropped: the other sex's avatar stays, so the
		// GetAvatar and GetAsset lookups find the parts of every dancer on show.
		for (int i = avatarsList.Count - 1; i >= 0; i--)
			if (((Avatar)avatarsList[i]).configFile == configFile.ToLower())
				avatarsList.RemoveAt(i);
		
		TextAsset textAsset = (TextAsset)ResManager.Load(configFile) ;
		var text = textAsset.text;
		
		XmlDocument xd = new XmlDocument() ;
		xd.LoadXml(text) ;
		
		Avatar avatar = new Avatar();
		avatar.configFile = configFile.ToLower();
		// The avatar is registered before the root node is checked, so the early null return below
		// still leaves this empty avatar in the list.
		avatarsList.Add(avatar);
		
		XmlNode node = xd.SelectSingleNode("avatar") ;
		if(node.NodeType == XmlNodeType.Comment)
		{
			return null;
		}
		else
		{
			XmlElement xe = (XmlElement)node;
			
			// Both slash kinds are trimmed from path ends after whitespace is removed; for
			// example, " /Characters/Tex/ " becomes "characters/tex".
			string strTrim = "/\\";
			
			// GetAttribute yields an empty string for a missing attribute, so a missing or
			// non-numeric id makes int.Parse throw.
			avatar.id			= int.Parse(xe.GetAttribute("id").ToLower());			
			avatar.characterName= xe.GetAttribute("character");
			avatar.texPath		= xe.GetAttribute("texpath").ToLower().Trim().Trim(strTrim.ToCharArray());
			avatar.meshPath		= xe.GetAttribute("meshpath").ToLower().Trim().Trim(strTrim.ToCharArray());
			avatar.matPath		= xe.GetAttribute("matpath").ToLower().Trim().Trim(strTrim.ToCharArray());
			avatar.skeleton		= xe.GetAttribute("skeleton").ToLower().Trim();
			
			if(avatar.characterName == string.Empty)
			{
				Debug.Log("Not specify character name in avatar file: " + configFile);
			}
			
			XmlNodeList childXmlNodeList = xe.ChildNodes;
			
			for(int i = 0; i < childXmlNodeList.Count; i++)
			{
				// Comments are skipped; any other child is cast to XmlElement, so the avatar
				// element must contain only elements and comments.
				if(childXmlNodeList[i].NodeType == XmlNodeType.Comment)
					continue;
				
				XmlElement xe_config = (XmlElement)childXmlNodeList[i];
				if(xe_config.Name.ToLower() == "part")
				{
					// Parts keep XML order, and that order decides which part the lookups return
					// first.
					Part part = AvatarConfig.LoadPart(ref xe_config);
					if(part != null)
						avatar.partsList.Add(part);
				}
				else if(xe_config.Name.ToLower() == "avatarcreation")
				{
					XmlNodeList creationXmlNodeList = xe_config.ChildNodes;
					for(int j = 0; j < creationXmlNodeList.Count; j++)
					{					
						if(creationXmlNodeList[j].NodeType == XmlNodeType.Comment)
							continue;

						XmlElement xe_creationPart = (XmlElement)creationXmlNodeList[j];
						if(xe_creationPart.Name.ToLower() == "part")
							avatar.creationPartsList.Add(xe_creationPart.InnerText.ToLower());
					}
				}				
			}			
		}
		return avatar;
	}
	
	/// <summary>
	/// Load emotion from xml node
	/// </summary>
	public static AvatarConfig.Emotion LoadEmotion(ref XmlElement xe)
	{
		Emotion emotion = new Emotion();
		emotion.type = xe.GetAttribute("type");
		// The type keeps its case, so GetEmotion must be given the exact spelling; only the
		// resource name is lowered.
		emotion.resName = xe.InnerText.ToLower();
		return emotion;
	}
	
	/// <summary>
	/// Load asset from xml node
	/// </summary>
	public static AvatarConfig.Asset LoadAsset(ref XmlElement xe, string partType)
	{
		Asset asset		= new Asset();
		// The id attribute serves twice: it is parsed as the numeric id and kept as text for
		// iconName.
		asset.id 		= int.Parse(xe.GetAttribute("id").ToLower());
		asset.iconName	= xe.GetAttribute("id").ToLower();
		// bool.Parse accepts only true or false, in any letter case, so every asset must carry a
		// valid avatar attribute.
		asset.avatar	= bool.Parse(xe.GetAttribute("avatar"));
		asset.defAsset	= false;
		
		// These part types read the full attribute set; XML attribute names are case-sensitive, so
		// spellings such as texEyes must match exactly, unlike the lowercase attributes on part.
		if(partType == "mesh" || partType == "skinnedmesh" || partType == "effect" || partType == "decoration" || partType == "material" ) {
			asset.replace		= xe.GetAttribute("replace").ToLower();
			asset.tex			= xe.GetAttribute("tex").ToLower();
			asset.texEyes		= xe.GetAttribute("texEyes").ToLower();
			asset.texMouth		= xe.GetAttribute("texMouth").ToLower();
			asset.mat			= xe.GetAttribute("mat").ToLower();
			asset.offset		= xe.GetAttribute("offset").ToLower();
			asset.orientation	= xe.GetAttribute("orientation").ToLower();
			asset.effect		= xe.GetAttribute("effect").ToLower();			
			asset.effectNude	= xe.GetAttribute("effectNude").ToLower();
			
			asset.effectOffset		= xe.GetAttribute("effectOffset").ToLower();
			asset.effectOrientation	    = xe.GetAttribute("effectOrientation").ToLower();
			asset.resName				= xe.InnerText.ToLower();
			asset.legID		            = xe.GetAttribute("legID").ToLower();
			asset.legTex				= xe.GetAttribute("legTex").ToLower();
		}				
		else if(partType == "basetex")
		{
			// A base texture asset carries only its resource name, taken from the element text.
			asset.resName				= xe.InnerText.ToLower();
		}
		else if(partType == "tex")
		{
			// A tex asset takes its name from the tex attribute, and each non-comment child
			// element becomes one emotion.
			asset.resName		= xe.GetAttribute("tex").ToLower();				
			XmlNodeList childXmlNodeList = xe.ChildNodes;
			
			for(int i = 0; i < childXmlNodeList.Count; i++)
			{
				if(childXmlNodeList[i].NodeType == XmlNodeType.Comment)
					continue;
				
				XmlElement xe_emotion = (XmlElement)childXmlNodeList[i];
				AvatarConfig.Emotion emotion = AvatarConfig.LoadEmotion(ref xe_emotion);
				
				if(emotion != null)
					asset.emotionsList.Add(emotion);
			}
		}
		
		return asset;
	}
	
	/// <summary>
	/// Load part from xml node
	/// </summary>
	public static AvatarConfig.Part LoadPart(ref XmlElement xe)
	{
		Part part		= new Part();
		part.name		= xe.GetAttribute("name");
		part.type		= xe.GetAttribute("type").ToLower();
		part.bone		= xe.GetAttribute("bone").ToLower();
		part.skinMat	= xe.GetAttribute("skinmat").ToLower();
		part.subMesh	= xe.GetAttribute("submesh").ToLower();
		
		// The default attribute is optional; when present it must parse as an integer.
		string defaultValue	= xe.GetAttribute("default");
		if(!string.IsNullOrEmpty(defaultValue))
			part.defaultId	= int.Parse(defaultValue);
		
		part.avatarPart	= true;		

		XmlNodeList childXmlNodeList = xe.ChildNodes;
		
		for(int i = 0; i < childXmlNodeList.Count; i++)
		{
			if(childXmlNodeList[i].NodeType == XmlNodeType.Comment)
				continue;
			
			XmlElement xe_config = (XmlElement)childXmlNodeList[i];
			// The part's lowered type decides which fields LoadAsset reads.
			AvatarConfig.Asset asset = AvatarConfig.LoadAsset(ref xe_config, part.type);
			
			if(asset != null)
				part.assetsList.Add(asset);
		}
		
		return part;
	}
	
	/// <summary>
	/// Get avatar by name
	/// </summary>
	public static Avatar GetAvatar(string characterName)
	{		
		foreach(AvatarConfig.Avatar avatar in avatarsList)
		{
			// The match is case-insensitive; when several loaded avatars share a name, the one
			// loaded first wins.
			if(avatar.characterName.ToLower() == characterName.ToLower())
				return avatar;
		}
		return null;
	}
	
	public static Avatar GetAvatar(int characterID)
	{		
		foreach(AvatarConfig.Avatar avatar in avatarsList)
		{
			if(avatar.id == characterID)
				return avatar;
		}
		return null;
	}
	
	/// <summary>
	/// Get asset by ID
	/// </summary>
	public static AvatarConfig.Asset GetAsset(int characterID, int assetID)
	{
		// Searches only the given avatar's parts, in XML order, and returns null if that avatar is
		// not loaded or has no such asset.
		AvatarConfig.Avatar avatar = AvatarConfig.GetAvatar(characterID);
		if(avatar == null)
			return null;
		//find part
		foreach(Part part in avatar.partsList)
		{
			foreach(Asset asset in part.assetsList)
			{
				if(asset.id == assetID)
					return asset;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Get Asset by assetid
	/// </summary>
	public static AvatarConfig.Asset GetAsset(int assetID)
	{
		// Scans all loaded avatars, so if two avatars share an asset id, the one loaded first
		// wins.
		foreach(AvatarConfig.Avatar avatar in avatarsList)
		{
			foreach(Part part in avatar.partsList)
			{
				foreach(Asset asset in part.assetsList)
				{
					if(asset.id == assetID) return asset;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Get Part Asset By AssetID
	/// </summary>
	public static void GetPartAsset(int assetID, out AvatarConfig.Part part, out AvatarConfig.Asset asset)
	{
		// Both outputs stay null when no asset matches.
		part = null;
		asset = null;
		foreach(AvatarConfig.Avatar avatar in avatarsList)
		{
			foreach(Part pt in avatar.partsList)
			{
				foreach(Asset astEquipment in pt.assetsList)
				{
					if(astEquipment.id == assetID)
					{
						part = pt;
						asset = astEquipment;
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Get Emotion
	/// </summary>
	public static AvatarConfig.Emotion GetEmotion(int assetID, string emotionType)
	{
		// The asset is looked up across all avatars; only assets of tex parts carry emotions, so
		// any other asset yields null.
		AvatarConfig.Asset asset = GetAsset(assetID);
		if(asset == null)
			return null;
		foreach(Emotion eMotion in asset.emotionsList)
		{
			if(eMotion.type == emotionType)
				return eMotion;
		}
		
		return null;
	}
}
