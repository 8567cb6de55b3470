/*
 * Base for UI wrappers around a FairyGUI object. It keeps the wrapped object, the child wrappers
 * added through AddComp, and the timer callbacks registered through the do* methods. Dispose tears
 * these down in order: the event listeners held by BaseVo, then every timer, then the child
 * wrappers, and finally the wrapped object itself. GetChild resolves slash-separated paths through
 * nested components.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 组件基类
/// </summary>
public class BaseComponent : BaseVo
{
    /// <summary>
    /// obj and comp point at the same object; comp is its component view and is null when obj is
    /// null.
    /// </summary>
    public GObject obj;         //组件
    public GComponent comp;     //组件
    /// <summary>
    /// Set by Dispose and never reset, so callbacks can check it to detect a torn-down wrapper.
    /// </summary>
    public bool hasDispose;

    private List<BaseComponent> comps = new List<BaseComponent>();/*基本组件集合*/
    /// <summary>
    /// Holds the exact delegates passed to Timers.inst, because Timers.inst.Remove needs the same
    /// delegate instance to cancel a timer.
    /// </summary>
    private List<TimerCallback> timeList = new List<TimerCallback>();

    /// <summary>
    /// 无参构造
    /// </summary>
    public BaseComponent()
    {
    }

    /// <summary>
    /// 带参构造
    /// </summary>
    /// <param name="obj"></param>
    public BaseComponent(GObject obj)
    {
        this.obj = obj;
        if (obj != null)
        {
            comp = obj.asCom;
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    ~BaseComponent()
    {
        // The finalizer runs the same teardown as an explicit Dispose, so Dispose may run a second
        // time for an object that was already disposed.
        Dispose();
    }

    /// <summary>
    /// 添加组件
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public T AddComp<T>(T c) where T : BaseComponent
    {
        comps.Add(c);
        return c;
    }


    /// <summary>
    /// 删除组件
    /// </summary>
    /// <param name="c"></param>
    public void RemoveComp(BaseComponent c)
    {
        // The loop breaks right after removing, because a List changed during foreach throws when
        // the loop moves on.
        foreach (BaseComponent child in comps)
        {
            if (child == c)
            {
                c.Dispose();
                comps.Remove(c);
                break;
            }
        }
    }

    /// <summary>
    /// 清除组件
    /// </summary>
    private void ClearComponents()
    {
        foreach (BaseComponent c in comps)
        {
            c.Dispose();
        }
        comps.Clear();
    }

    /// <summary>
    /// 获取组件 GObject类型
    /// </summary>
    /// <param name="objParent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public GObject GetChild(GObject objParent, string path)
    {
        // Returns null when objParent is null, when path is empty, or when any segment is missing.
        // For example, "a/b" looks up "a" under objParent and then "b" under that "a".
        GObject ret = null;
        if (objParent != null)
        {
            GObject ui = objParent;
            if (!string.IsNullOrEmpty(path))
            {
                string[] route = path.Split(new char[] { '/' });
                for (int i = 0; i < route.Length; i++)
                {
                    // Each step after the first calls asCom on the child found in the step before,
                    // so every segment except the last must name a component.
                    ret = ui.asCom.GetChild(route[i]);
                    if (ret == null)
                        return null;
                    ui = ret;
                }
            }
            else
            {
                return null;
            }
        }
        return ret;
    }

    /// <summary>
    /// 获取组件 GObject类型
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GObject GetChild(string name)
    {
        // Resolves the path from this wrapper's own component.
        return GetChild(comp, name);
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetVisible(bool value)
    {
        if (obj != null) obj.visible = value;
    }

    #region 设置是否响应事件
    /// <summary>
    /// 设置事件
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetEnabled(bool value)
    {
        if (obj != null) obj.enabled = value;
    }

    /// <summary>
    /// 获取事件状态
    /// </summary>
    /// <returns></returns>
    public virtual bool GetEnabled()
    {
        // A wrapper with no object counts as enabled.
        return obj == null ? true : obj.enabled;
    }
    #endregion
    #region Timer
    /// <summary>
    /// 添加重复定时器
    /// </summary>
    /// <param name="delay">delay毫秒</param>
    /// <param name="callback">定时回调</param>
    public void doLoop(float delay, TimerCallback callback, object arg = null)
    {
        timeList.Add(callback);
        Timers.inst.Add(delay, -1, callback, arg);
    }

    public void doLoop(float delay, Callback callback)
    {
        // The lambda wrapper is what gets stored, so passing the original Callback to clearTimer
        // cannot cancel it; only clearAllTime or Dispose do.
        doLoop(delay, o => { if (callback != null) callback(); });
    }

    /// <summary>
    /// 添加重复定时器
    /// </summary>
    /// <param name="delay">delay毫秒</param>
    /// <param name="callback">定时回调</param>
    public void doLoopBegin(float delay, TimerCallback callback, object arg = null)
    {
        timeList.Add(callback);
        Timers.inst.Add(delay, -1, callback, arg);
        // Runs the callback once right away as well as on each later tick.
        callback(arg);
    }

    public void doLoopBegin(float delay, Callback callback)
    {
        doLoopBegin(delay, o => { if (callback != null) callback(); });
    }

    /// <summary>
    /// 定时执行（只执行1次）单位毫秒。
    /// </summary>
    /// <param name="delay">定时执行的延时。单位毫秒。</param>
    /// <param name="callback">定时执行回调函数。</param>
    public void doOnce(float delay, TimerCallback callback, object arg = null)
    {
        timeList.Add(callback);
        Timers.inst.Add(delay, 1, callback, arg);
    }

    public void doOnce(float delay, Callback callback)
    {
        doOnce(delay, o => { if (callback != null) callback(); });
    }

    /// <summary>
    /// 隔帧执行
    /// </summary>
    /// <param name="callback"></param>
    public void doFrame(TimerCallback callback, object arg = null)
    {
        timeList.Add(callback);
        Timers.inst.AddUpdate(callback, arg);
    }

    /// <summary>
    /// 清理定时器
    /// </summary>
    /// <param name="callback"></param>
    public void clearTimer(TimerCallback callback)
    {
        timeList.Remove(callback);
        Timers.inst.Remove(callback);
    }

    /// <summary>
    /// 清理所有定时器
    /// </summary>
    public void clearAllTime()
    {
        // Walks backwards because clearTimer removes each entry from timeList as it goes.
        for (int i = timeList.Count - 1; i >= 0; --i)
        {
            clearTimer(timeList[i]);
        }
        timeList.Clear();
    }
    #endregion
    #region 释放所有资源
    /// <summary>
    /// 子类重写释放方法
    /// </summary>
    public override void Dispose()
    {
        // Listener removal happens first, so no event can reach this wrapper while its timers and
        // children are being torn down.
        base.Dispose();
        hasDispose = true;
        clearAllTime();
        ClearComponents();

        if (obj != null)
        {
            // Disposing obj also disposes its display children. Child wrappers were already
            // disposed just above.
            obj.Dispose();
            comp = null;
            obj = null;
        }
    }
    #endregion
}
