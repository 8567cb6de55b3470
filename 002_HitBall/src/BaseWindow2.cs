/*
 * A variant of BaseWindow that builds its own container instead of expecting "win" and "mask"
 * children. The created package object becomes win and view. A new full-screen GComponent takes
 * its place as mainView on the same layer, with an optional drawn dim mask behind it, and win is
 * moved into that container and centered. The open and close tweens match BaseWindow's, but Close
 * has no guard against being called twice.
 */
using FairyGUI;
using UnityEngine;

public class BaseWindow2 : BaseSprite
{
    /// <summary>
    /// Static and shared by every BaseWindow2, apart from BaseWindow's field of the same name.
    /// </summary>
    public static string eventNameOnOpen = null;

    private Callback callbackUICreated;
    private bool isModal;
    private bool showOpenAnimation;
    public bool showCloseAnimation;
    public Callback callbackOpenAnimShowed;
    public Callback callbackCloseAnimShowed;

    public GComponent mask;
    public GComponent win;

    //== 面板动画
    Vector2[] scales = new Vector2[] { new Vector2(1.2f, 1.2f), new Vector2(1, 1), new Vector2(1.1f, 1.1f), new Vector2(1, 1) };
    float[] durations = new float[] { 0.2f, 0.07f, 0.05f, 0.05f };
    GTweener tweenerAnim;

    public void createUI_Top(string packgeName, string uiName, Callback callback, bool isModal = true, bool showOpenAnimation = true, bool showCloseAnimation = true, Callback callbackOpenAnimShowed = null, Callback callbackCloseAnimShowed = null)
    {
        createUI(packgeName, uiName, callback, isModal, showOpenAnimation, showCloseAnimation, callbackOpenAnimShowed, callbackCloseAnimShowed, true);
    }

    public void createUI(string packgeName, string uiName, Callback callback, bool isModal = true, bool showOpenAnimation = true, bool showCloseAnimation = true, Callback callbackOpenAnimShowed = null, Callback callbackCloseAnimShowed = null, bool isTop = false)
    {
        this.callbackUICreated = callback;
        this.isModal = isModal;
        this.showOpenAnimation = showOpenAnimation;
        this.showCloseAnimation = showCloseAnimation;
        this.callbackOpenAnimShowed = callbackOpenAnimShowed;
        this.callbackCloseAnimShowed = callbackCloseAnimShowed;
        // isMatch is false so the panel keeps its authored size; the full-screen container is
        // created in onWinUICreated instead.
        createUIAsync(packgeName, uiName, new Callback(onWinUICreated), false, isTop ? "Top" : "Window", false);
    }

    private void onWinUICreated()
    {

        // At this point mainView is the created panel itself; it becomes win before mainView is
        // replaced by the container.
        win = mainView;
        view = win;

        //创建面板容器
        mainView = new GComponent();
        // The container takes the panel's GameObject name so it can be told apart in the
        // hierarchy.
        mainView.displayObject.gameObject.name = win.displayObject.gameObject.name;
        // view.parent is the layer that createUIAsync added the panel to, so the container goes
        // onto that same layer.
        view.parent.AddChild(mainView);
        mainView.size = GRoot.inst.size;
        // When modal, an opaque container catches clicks across the whole screen.
        mainView.opaque = isModal;
        //面板容器设置位置和大小
        if (isModal)
        {
            GGraph mask = new GGraph();
            mainView.AddChild(mask);
            mask.size = mainView.size;
            // Draws a black rectangle at 0.8 alpha with a zero-width border, sized once to the
            // screen size at creation.
            mask.shape.DrawRect(0, Color.clear, new Color(0, 0, 0, 0.8f));
            mask.displayObject.gameObject.name = "masker";
        }
        // Adding win to the container moves it off the layer, and Center then positions it within
        // the container.
        mainView.AddChild(win);
        win.Center();

        if (!string.IsNullOrEmpty(eventNameOnOpen))
        {
            EventManager.GetInstance.DispatchEvent(eventNameOnOpen, this);
        }
        callbackUICreated?.Invoke();

        if (showOpenAnimation)
        {
            OnShown();
        }
    }

    public virtual void OnShown()
    {
        if (win == null)
            return;
        win.SetPivot(0.5f, 0.5f);
        // Scale starts at zero so the first tween grows the panel from nothing.
        win.scale = Vector2.zero;
        //== 施加动画效果
        doShowAinimScale(0);
    }
    private void doShowAinimScale(int index)
    {
        // Each tween's OnComplete starts the next index; after the fourth step,
        // callbackOpenAnimShowed runs.
        if (index >= 0 && index < scales.Length)
        {
            tweenerAnim = win.TweenScale(scales[index], durations[index]).SetEase(EaseType.Linear).OnComplete(() =>
            {
                tweenerAnim = null;
                doShowAinimScale(index + 1);
            });
        }
        else
        {
            callbackOpenAnimShowed?.Invoke();
        }
    }

    public virtual void OnHide(Callback callback = null)
    {
        if (win == null)
        {
            // Nothing to animate: the callback still runs, so Close goes on to Dispose.
            callback?.Invoke();
            return;
        }
        win.SetPivot(0.5f, 0.5f);
        // Shrinks win to zero over 0.2s before the callback runs.
        tweenerAnim = win.TweenScale(Vector2.one * 0f, 0.2f).OnComplete(() =>
        {
            tweenerAnim = null;
            callback?.Invoke();
        });
    }


    public void Close()
    {
        // There is no isClosing guard here, so every call starts its own close; a second call made
        // during the tween can lead to a second dispose.
        if (showCloseAnimation)
        {
            OnHide(() =>
            {
                callbackCloseAnimShowed?.Invoke();
                Dispose();
            });
        }
        else
        {
            Dispose();
        }
    }

    /// <summary>
    /// 不做关闭动画，立马关闭
    /// </summary>
    public void CloseImmediate()
    {
        showOpenAnimation = false;
        showCloseAnimation = false;
        Dispose();
    }

    public override void Dispose()
    {
        // Kill(false) skips completion, so neither the next open step nor the close callback fires
        // after disposal.
        tweenerAnim?.Kill(false);
        tweenerAnim = null;
        // base.Dispose frees win through view and then the container through mainView.
        base.Dispose();
    }
}
