// Stand-in for FairyGUI: the stage, its frame clock, display objects and global settings; draws nothing.
using System;
using System.Diagnostics;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// Stage here is a plain class with no display members; in FairyGUI it is a display container
    /// that holds the UI's objects.
    /// </summary>
    public class Stage
    {
        static Stage _inst;
        static int _engineThread = -1;
        GameObject _gameObject;

        public static Stage inst { get { return _inst ?? (_inst = new Stage()); } }

        public Vector2 touchPosition;

        // Created on first use (and again after the engine destroyed it); keeps the frame clock and an AudioSource.
        public GameObject gameObject
        {
            get
            {
                if (_gameObject == null)
                {
                    _engineThread = Environment.CurrentManagedThreadId;
                    _gameObject = new GameObject("Stage");
                    UnityEngine.Object.DontDestroyOnLoad(_gameObject);
                    _gameObject.AddComponent<AudioSource>();
                    _gameObject.AddComponent<StageEngine>();
                }
                return _gameObject;
            }
        }

        internal static void EnsureClock()
        {
            _ = inst.gameObject;
        }

        internal static void Tick(float dt)
        {
            _engineThread = Environment.CurrentManagedThreadId;
            Timers.inst.Update(dt);
            GTween.Update(dt);
        }

        // True when called from a finalizer: then nothing in the UI may change.
        internal static bool OffMain
        {
            get
            {
                if (Environment.CurrentManagedThreadId == _engineThread)
                    return false;
                foreach (var f in new StackTrace(false).GetFrames())
                {
                    var m = f.GetMethod();
                    if (m != null && m.Name == "Finalize" && m.DeclaringType != typeof(object))
                        return true;
                }
                return false;
            }
        }

        internal static void Log(Exception e)
        {
            try { UnityEngine.Debug.LogException(e); } catch { }
        }
    }

    public class StageEngine : MonoBehaviour
    {
        void Update()
        {
            Stage.Tick(Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            Timers.inst.Clear();
            GTween.Clear();
        }
    }

    public class DisplayObject
    {
        GameObject _gameObject;
        string _name;
        public bool isDisposed;

        public string name
        {
            get { return _name; }
            set { _name = value; if (_gameObject != null) _gameObject.name = value; }
        }

        // Created lazily, under the stage object so that scene loads keep it.
        public GameObject gameObject
        {
            get
            {
                if (_gameObject == null && !isDisposed)
                {
                    _gameObject = new GameObject(_name ?? GetType().Name);
                    _gameObject.transform.SetParent(Stage.inst.gameObject.transform, false);
                }
                return _gameObject;
            }
        }

        public virtual void Dispose()
        {
            if (isDisposed || Stage.OffMain)
                return;
            isDisposed = true;
            if (_gameObject != null)
                UnityEngine.Object.Destroy(_gameObject);
            _gameObject = null;
        }
    }

    public class GoWrapper : DisplayObject
    {
        public GameObject wrapTarget;

        public GoWrapper(GameObject go)
        {
            wrapTarget = go;
            if (go != null)
                go.transform.SetParent(gameObject.transform, false);
        }
    }

    public class NAudioClip
    {
        public AudioClip nativeClip;
    }

    public static class UIConfig
    {
        public static string defaultFont = "";
    }

    public class BaseFont
    {
        public string name;
    }

    public static class FontManager
    {
        /// <summary>
        /// Makes a new BaseFont on every call and loads no font; FairyGUI returns a registered or
        /// cached font for the name.
        /// </summary>
        public static BaseFont GetFont(string name)
        {
            return new BaseFont { name = name };
        }
    }

    public class UIContentScaler
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, MatchWidth, MatchHeight }
    }

    public enum BlendMode { Normal, None, Add, Multiply, Screen, Erase, Mask, Below, Off, Custom1, Custom2, Custom3 }

    public static class ShaderConfig
    {
        /// <summary>
        /// These IDs are fixed numbers here; FairyGUI takes them from Shader.PropertyToID.
        /// </summary>
        public static int ID_ColorOption = 1;
        public static int ID_BlendSrcFactor = 2;
        public static int ID_BlendDstFactor = 3;
    }
}
