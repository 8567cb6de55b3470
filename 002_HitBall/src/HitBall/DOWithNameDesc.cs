/*
 * Holds a Chinese and an English name and description, and returns the pair that matches
 * Languages.currLang, or an empty string for any other language.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

namespace HitBall
{
    [Serializable]
    public class DOWithNameDesc
    {
        /// <summary>
        /// Reads Languages.currLang on every access, so a language switch changes the result
        /// without reloading the object; desc makes the same "cn"/"en" choice.
        /// </summary>
        public string name { // 名称
            get{
                if (Languages.currLang == "cn")
                {
                    return name_cn;
                }
                else if (Languages.currLang == "en")
                {
                    return name_en;
                }
                return "";
            }
        }
        public string name_cn = "";
        public string name_en = "";

        public string desc { // 描述
            get{
                if (Languages.currLang == "cn")
                {
                    return desc_cn;
                }
                else if (Languages.currLang == "en")
                {
                    return desc_en;
                }
                return "";
            }
        }
        public string desc_cn = "";
        public string desc_en = "";

        /// <summary>
        /// A lan other than "cn" or "en" changes nothing; each call overwrites both strings of that
        /// language together.
        /// </summary>
        public void SetNameDesc(string lan, string name, string desc)
        {
            if (lan == "cn")
            {
                name_cn = name;
                desc_cn = desc;
            }
            else if (lan == "en")
            {
                name_en = name;
                desc_en = desc;
            }
        }
        
    }
}
