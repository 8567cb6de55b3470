/*
 * Reads the localised strings once from the HitballStrings XML resource. Each child of the root is
 * a string id, and each of its children holds that string's text in one language, keyed by element
 * name. A lookup picks the text for Languages.currLang at the time of the call, so a language
 * switch needs no reload. An unknown id or a missing language gives an empty string.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace HitBall
{
    class LanguageString
    {
        Dictionary<string, string> lans = new Dictionary<string, string>();
        public LanguageString(XmlNode node)
        {
            foreach(XmlNode lan in node.ChildNodes)
            {
                // A repeated language element replaces the earlier one.
                lans[lan.Name] = lan.InnerText;
            }
        }
        public string languageString 
        {
            get 
            {
                string str = "";
                if(lans.TryGetValue(Languages.currLang, out str))
                {
                    return str;
                }
                else
                {
                    return "";
                }
            }
        }
    }

	public static class GameStrings
	{
		static Dictionary<string, LanguageString> strings = new Dictionary<string, LanguageString>();
        public static void Load()
        {
            TextAsset stringsXmlAsset = Resources.Load<TextAsset>("HitballStrings");
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the XML are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(stringsXmlAsset.text);
            XmlElement root = doc.DocumentElement;
            if (root != null)
            {
                // 遍历id
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    var lanNode = root.ChildNodes.Item(i);
                    // Load must run before Get, and a repeated id or a second Load overwrites the
                    // entry.
                    strings[lanNode.Name] = new LanguageString(lanNode);
                }             
            }
        }
        public static string Get(string name)
        {
            LanguageString str = null;
            if(strings.TryGetValue(name, out str))
            {
                return str.languageString;
            }
            else
            {   
                return "";
            }
        }

        public static string NeedMorePlane { get { return Get("needMorePlane"); } }
        public static string NeedMoreGold { get { return Get("needMoreGold"); } }
        public static string NeedMoreDiamond { get { return Get("needMoreDiamond"); } }
        public static string BuySuccess { get { return Get("buySuccess"); } }

        public static string English { get { return Get("English"); } }
        public static string Chinese { get { return Get("Chinese"); } }
    }
}
