/*
 * A popup window built on BaseSprite. createUI stores the options, builds the package UI on the
 * "TopTop", "Top" or "Window" layer, and then onWinUICreated finds the "win" and "mask" children,
 * makes "win" the view, applies modal and close-by-background settings, announces the window, and
 * starts the pop-in tween. Close plays a shrink tween, then calls the close callback and disposes.
 * Dispose kills any running tween first, so no animation callback runs on a torn-down window.
 */
using FairyGUI;
using UnityEngine;

public class BaseWindow : BaseSprite
{
    /// <summary>
    /// Static and shared by every BaseWindow. When set, each window that opens dispatches this
    /// event with itself as the sender.
    /// </summary>
    public static string eventNameOnOpen = null;

    /// <summary>
    /// Held from createUI until onWinUICreated runs.
    /// </summary>
    private Callback callbackUICreated;
    private bool isModal;
    private bool closeByBg;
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
    /// <summary>
    /// Once true it is never reset, so later Close calls do nothing; CloseImmediate does not check
    /// it.
    /// </summary>
    bool isClosing = false;

    public void createUI_Top(string packgeName, string uiName, Callback callback, bool isModal = true, bool showOpenAnimation = true, bool showCloseAnimation = true, Callback callbackOpenAnimShowed = null, Callback callbackCloseAnimShowed = null)
    {
        // Passes isTop true, which puts the window on the "Top" layer.
        createUI(packgeName, uiName, callback, isModal, showOpenAnimation, showCloseAnimation, callbackOpenAnimShowed, callbackCloseAnimShowed, true);
    }

    /// <summary>
    /// layer层级是TopTop 置于最上层
    /// </summary>
    /// <param name="packgeName"></param>
    /// <param name="uiName"></param>
    /// <param name="isModal"></param>
    /// <param name="showOpenAnimation"></param>
    /// <param name="showCloseAnimation"></param>
    /// <param name="callbackOpenAnimShowed"></param>
    /// <param name="callbackCloseAnimShowed"></param>
    public void createUI_TopTop(string packgeName, string uiName, Callback callback, bool isModal = true, bool showOpenAnimation = true, bool showCloseAnimation = true, Callback callbackOpenAnimShowed = null, Callback callbackCloseAnimShowed = null)
    {
        // isTopTop takes precedence over isTop when the layer is chosen.
        createUI(packgeName, uiName, callback, isModal, showOpenAnimation, showCloseAnimation, callbackOpenAnimShowed, callbackCloseAnimShowed, true, true);
    }

    public void createUI(string packgeName, string uiName, Callback callback, bool isModal = true, bool showOpenAnimation = true, bool showCloseAnimation = true, Callback callbackOpenAnimShowed = null, Callback callbackCloseAnimShowed = null, bool isTop = false, bool isTopTop = false, bool closeByBg = false)
    {
        this.closeByBg = closeByBg;
        this.callbackUICreated = callback;
        this.isModal = isModal;
        this.showOpenAnimation = showOpenAnimation;
        this.showCloseAnimation = showCloseAnimation;
        this.callbackOpenAnimShowed = callbackOpenAnimShowed;
        this.callbackCloseAnimShowed = callbackCloseAnimShowed;
        // The window fills the screen because isMatch is left at its default of true; the "win"
        // child inside it is the part that animates.
        createUIAsync(packgeName, uiName, new Callback(onWinUICreated), false, isTopTop ? "TopTop" : (isTop ? "Top" : "Window"));

    }

    private void onWinUICreated()
    {
        // view moves from the whole screen to the "win" child. From here on BaseComponent's obj is
        // "win", and mainView still holds the full UI. If "win" is missing, view and win become
        // null and no animation runs.
        view = GetChild(mainView, "win")?.asCom;
        mask = GetChild(mainView, "mask")?.asCom;
        win = view;
        // A non-modal window hides the mask, so clicks outside "win" are not blocked by it.
        if (mask != null && !isModal)
        {
            mask.visible = false;//去掉mask
        }
        if (mask != null && closeByBg)
        {
            // Set replaces any click handler already on the mask, so a background click goes
            // through Close and its isClosing guard.
            mask.onClick.Set(Close);
        }

        if (!string.IsNullOrEmpty(eventNameOnOpen))
        {
            EventManager.GetInstance.DispatchEvent(eventNameOnOpen, this);
        }
        // The creation callback runs before the open animation starts, so "win" is still at normal
        // scale at that point.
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
        // Scale starts at zero so the first tween grows "win" from nothing.
        win.scale = Vector2.zero;
        //== 施加动画效果
        doShowAinimScale(0);
    }
    private void doShowAinimScale(int index)
    {
        // Each tween's OnComplete starts the next index, and once index passes the last step,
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
        // Shrinks "win" to zero over 0.2s. The callback runs only if the tween completes and is
        // not killed.
        tweenerAnim = win.TweenScale(Vector2.one * 0f, 0.2f).OnComplete(() =>
        {
            tweenerAnim = null;
            callback?.Invoke();
        });
    }


    public void Close()
    {
        if (isClosing)
            return;
        isClosing = true;
        if (showCloseAnimation)
        {
            OnHide(() =>
            {
                callbackCloseAnimShowed?.Invoke();
                // callbackCloseAnimShowed runs before Dispose, while the window's objects still
                // exist.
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
        // Clearing these flags has no effect on the Dispose call that follows; the flags are only
        // read by code that has already run or by Close.
        showOpenAnimation = false;
        showCloseAnimation = false;
        Dispose();
    }

    public override void Dispose()
    {
        // Killing with false stops the tween without running its completion, so the pop-in chain
        // and the close callback both stop here.
        tweenerAnim?.Kill(false);
        tweenerAnim = null;
        base.Dispose();
    }
}
