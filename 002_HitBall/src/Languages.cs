/*
 * Swaps FairyGUI package items and URLs to the variant for the current language. The language is
 * the text after the last '@' in an item or file name. The static constructor fixes the supported
 * list (cn, en) and selects cn. SetLanguage changes the shared current language and controller
 * index, which every UseLanguage overload reads. Names whose suffix is already current or is
 * unsupported are left as they are, and the component overload also walks child components and
 * sets their language controllers.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 语言工具
/// </summary>
public class Languages
{
    /// <summary>
    /// 语言包名的语言分割符
    /// </summary>
    private const char langSeparator = '@';
    /// <summary>
    /// 中文语言
    /// </summary>
    public const string CN = "cn";
    /// <summary>
    /// 英文语言
    /// </summary>
    public const string EN = "en";
    /// <summary>
    /// 支持的语言
    /// </summary>
    public readonly static string[] supportedLanguages;
    /// <summary>
    /// 多语言控制器名称
    /// </summary>
    public const string ctrlName = "lang";
    /// <summary>
    /// 中文控制器下标
    /// </summary>
    public const int ctrlIndexCN = 0;
    /// <summary>
    /// 英文控制器下标
    /// </summary>
    public const int ctrlIndexEN = 1;

    /// <summary>
    /// 当前语言
    /// </summary>
    public static string currLang { get; private set; }
    /// <summary>
    /// 当前语言控制器下标
    /// </summary>
    public static int currLangIndex { get; private set; }

    static Languages()
    {
        supportedLanguages = new string[] { CN, EN };
        // SetLanguage searches supportedLanguages, so the array has to be filled before this call.
        SetLanguage(CN);
    }

    /// <summary>
    /// 获取fgui包项对应的语言包项
    /// </summary>
    /// <param name="packageItem">fgui包项</param>
    public static void UseLanguage(ref PackageItem packageItem)
    {
        if (packageItem == null)
            return;
        var langIndex = packageItem.name.LastIndexOf(langSeparator);     //包项名含语言字符
        if (langIndex < 0)
            return;
        var itemLang = packageItem.name.Substring(langIndex + 1);   //包项名-语言
        if (itemLang == currLang || !supportedLanguages.Contains(itemLang))      //已经是当前语言 或 包项名-语言不在支持的语言之内
            return;

        // Example: with currLang "en", item "btn_start@cn" keeps everything up to and including
        // '@' and becomes "btn_start@en".
        var newRealItemName = packageItem.name.Remove(langIndex+1) + currLang;  //替换语言后的包项名
        // The replacement is looked up by URL in the same package as the original item, using its
        // owner's name.
        packageItem = UIPackage.GetItemByURL(UIPackage.GetItemURL(packageItem.owner.name, newRealItemName));
    }
    /// <summary>
    /// 获取包项url或资源url对应的语言包项url
    /// </summary>
    /// <param name="itemURL">包项url 或 资源url。使用资源url时注意以下资源加载特性：
    /// 加载图片之类的资源放在Resources文件夹下，请使用ui://<包名>/<图片名> 作为url
    /// 在UIConfig里设置图片资源的根目录的方式使用<图片名>作为url</param>
    public static void UseLanguage(ref string itemURL)
    {
        if (string.IsNullOrEmpty(itemURL))
            return;

        if (itemURL.StartsWith("ui://"))
        {
            var item = UIPackage.GetItemByURL(itemURL);
            if (item == null)
                return;
            var langIndex = item.name.LastIndexOf(langSeparator);     //包项名含语言字符
            if (langIndex < 0)
                return;
            var itemLang = item.name.Substring(langIndex + 1);   //包项名-语言
            if (itemLang == currLang || !supportedLanguages.Contains(itemLang))      //已经是当前语言 或 包项名-语言不在支持的语言之内
                return;
            var newRealItemName = item.name.Remove(langIndex + 1) + currLang;  //替换语言后的包项名
            itemURL = UIPackage.GetItemURL(item.owner.name, newRealItemName);   //新url地址
        }
        else if (itemURL.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            var pathEndIndex = itemURL.LastIndexOf("/");
            // A URL with no slash, or with only a leading one, is left unchanged.
            if (pathEndIndex <= 0)
                return;
            var urlPath = itemURL.Remove(pathEndIndex + 1);
            var urlFileName = System.IO.Path.GetFileNameWithoutExtension(itemURL);
            var urlExtension = System.IO.Path.GetExtension(itemURL);
            var langIndex = urlFileName.LastIndexOf(langSeparator);     //文件名含语言字符
            if (langIndex < 0)
                return;
            var fileLang = urlFileName.Substring(langIndex + 1);   //文件名-语言
            if (fileLang == currLang || !supportedLanguages.Contains(fileLang))      //已经是当前语言 或 文件名-语言不在支持的语言之内
                return;
            var newUrlFileName = urlFileName.Remove(langIndex + 1) + currLang;  //替换语言后的文件名
            itemURL = urlPath + newUrlFileName + urlExtension;   //新url地址
        }
    }
    /// <summary>
    /// 对组件或组件的子项使用合适的语言
    /// </summary>
    /// <param name="comp"></param>
    public static void UseLanguage(GComponent comp)
    {
        if (comp == null)
            return;
        foreach(var child in comp.GetChildren())
        {
            // Recurses only into children built from component package items.
            if (child.packageItem != null && child.packageItem.type == PackageItemType.Component)
                UseLanguage(child.asCom);
        }
        // A component without a controller named "lang" is skipped; index 0 selects Chinese and 1
        // English, matching the order of supportedLanguages.
        comp.GetController(ctrlName)?.SetSelectedIndex(currLangIndex);
    }
    /// <summary>
    /// 设置当前使用语言
    /// </summary>
    /// <param name="lang">支持的语言</param>
    public static void SetLanguage(string lang)
    {
        var index = Array.IndexOf(supportedLanguages, lang);
        // An unsupported language gives index -1 and leaves the current language unchanged.
        if (index >= 0 && index < supportedLanguages.Length)
        {
            currLang = lang;
            currLangIndex = index;
        }
    }
}
