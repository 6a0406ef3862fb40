/*
 * Loads error-message templates from an XML asset into a static dictionary keyed by id. It then
 * returns a message or its display type by id, formatting server-supplied arguments into the
 * template when there are any. LoadConfig has to run first; before it, or for an unknown id, the
 * getters return string.Empty or the bottom display type.
 */
using System.Collections.Generic;
using System.Xml;
using mobileClientSim;
using UnityEngine;

public class ErrorString
{
    public uint id;
    public int displayType;
    public string errorString = string.Empty;

    public static Dictionary<uint, ErrorString> errorStringList = new Dictionary<uint, ErrorString>();

    /// <summary>
    /// Each non-comment child of the ErrorString element needs id, error and displaytype
    /// attributes; a missing or non-numeric id or displaytype throws out of this method. A repeated
    /// id replaces the earlier entry, and entries from earlier calls are kept.
    /// </summary>
    public static void LoadConfig(string configFile)
    {
        TextAsset textAsset = (TextAsset)ResManager.Load(configFile);
        string text = textAsset.text;

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(text);

        XmlNode Ftable = doc.SelectSingleNode("ErrorString");
        if (Ftable.NodeType == XmlNodeType.Comment) //XML的注释，略过不管
            return;
        XmlElement root = (XmlElement)Ftable;
        XmlNodeList nodeList = root.ChildNodes;
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode xn = nodeList[i];
            if (xn.NodeType == XmlNodeType.Comment)
                continue;

            //获取子节点
            XmlElement xe2 = (XmlElement)xn;

            ErrorString e = new ErrorString();
            e.id = uint.Parse(xe2.GetAttribute("id"));
            e.errorString = xe2.GetAttribute("error");
            e.displayType = int.Parse(xe2.GetAttribute("displaytype"));
            errorStringList[e.id] = e;
            e = null;
        }
    }

    public static string GetServerErrorString(uint id,List<ErrorStruct> listInfo)
    {
        if(errorStringList.ContainsKey(id))
        {
            // With no arguments the template is returned as is, so any braces in it are not read
            // as placeholders.
            if(listInfo.Count == 0)
            {
                return errorStringList[id].errorString;
            }
            string es = errorStringList[id].errorString;
            List<object> args = new List<object>();
            // Entries of any other type add no argument, so later arguments shift down one index.
            // Example: template "Need {0} {1}" with a type-0 entry of 5 and a string entry "gold"
            // gives "Need 5 gold".
            for(int i=0;i<listInfo.Count;i++)
            {
                ErrorStruct infoStruct = listInfo[i];
                // Type 0 supplies a numeric argument for the template.
                if(infoStruct.type_ == 0)
                {
                    args.Add((int)(infoStruct.int_));
                }
                else if(infoStruct.type_ == (int)Md5DateType.MD5_STRING
                    || infoStruct.type_ == (int)Md5DateType.MD5_BINARY)
                {
                    // String and binary entries supply their raw text as a template argument.
                    args.Add(infoStruct.str_);
                }
               
            }
            // string.Format throws when the template names an index beyond the collected
            // arguments.
            return string.Format(es, args.ToArray());
        }
        return string.Empty;
    }

    public static string GetErrorString(uint id)
    {
        if(errorStringList.ContainsKey(id))
        {
            return errorStringList[id].errorString;
        }
        return string.Empty;
    }

    public static int GetErrorType(uint id)
    {
        if(errorStringList.ContainsKey(id))
        {
            return errorStringList[id].displayType;
        }
        return (int)DisplayType.DISPLAY_BOTTOM;
    }
};
