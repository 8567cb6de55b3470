/*
 * Builds a screen from a FairyGUI package and places it on a named layer from LayerManager.
 * createUIAsync works synchronously despite its name: it adds the package under "UI/" only if
 * neither that name nor the bare package name is loaded yet, creates the object, sets it as both
 * mainView and view, applies the language, and calls the callback before it returns. Dispose frees
 * view through BaseComponent and mainView here, since subclasses may point view at a child.
 */
using UnityEngine;
using FairyGUI;

/// <summary>
/// Base window.
/// View构建及释放
/// </summary>
public class BaseSprite : BaseComponent
{
    //== 构造回调处理
    public delegate void CallBack(object _data = null);
    /// <summary>
    /// The last callback given to createUIAsync; it is stored before the UI is built.
    /// </summary>
    public CallBack call;

/*===========================定义组件========================================*/
    private GComponent _view;
    public GComponent view
    {
        get { return _view; }
        set
        {
            // Assigning view also sets BaseComponent's obj and comp, so GetChild, SetVisible and
            // Dispose work on the new object.
            obj = comp = _view = value;
        }
    }
    public GComponent mainView;
/*===========================定义组件========================================*/

    public void createUIAsync(string packgeName, string uiName, Callback callback, bool isHide = false, string layer = "Sprite", bool isMatch = true)
    {
        // Adapts a parameterless Callback to the CallBack form, which has an argument.
        createUIAsync(packgeName, uiName,(o) =>
        {
            if (callback != null)
                callback();
        }, isHide,layer, isMatch);
    }

    /// <summary>
    /// 创造和显示页面
    /// </summary>
    /// <param name="packgeName"></param>
    /// <param name="uiName"></param>
    /// <param name="callback"></param>
    /// <param name="isHide"></param>
    public void createUIAsync(string packgeName, string uiName, CallBack callback, bool isHide = false, string layer = "Sprite", bool isMatch = true)
    {
        call = callback;
        var baseUrl = "UI/" + packgeName;
        if (UIPackage.GetByName(baseUrl) == null && UIPackage.GetByName(packgeName) == null)
        {
            Debug.Log("到了这里" + baseUrl);
            UIPackage.AddPackage(baseUrl);
            Debug.Log("加载资源完成" + baseUrl);
        }
 
        // CreateObject must find the package under packgeName, whether it was loaded earlier or
        // just above.
        mainView = UIPackage.CreateObject(packgeName, uiName).asCom;
        view = mainView;
        if (isMatch)
        {
            // With isMatch, the view follows GRoot's size through the relation and starts at full
            // screen size.
            mainView.AddRelation(GRoot.inst, RelationType.Size);
            mainView.SetSize(GRoot.inst.width, GRoot.inst.height);
        }
        LayerManager.getInst().getLayer(layer).AddChild(mainView);

        if (isHide)
            mainView.visible = false;

        //语言包的使用
        Languages.UseLanguage(mainView);
        // The callback gets null as its data argument.
        if (callback != null)
            callback(null);
    }

    public virtual void SetActive(bool value)
    {
        if (mainView != null)
            mainView.visible = value;
    }

    /// <summary>
    /// 子类重写释放方法
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        // mainView is freed here separately because a subclass may have set view to a child,
        // leaving mainView outside what base.Dispose frees.
        if (mainView != null)
        {
            mainView.Dispose();
            mainView = null;
        }
    }
}
