using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace HitBall.Tests
{
    /// <summary>
    /// Runs a test body in a fresh load of the game, its stand-ins and the host, so each run starts with
    /// clean static state, as a new start of the program does. The body must capture nothing; its one
    /// argument (a save folder, say) is handed over instead.
    /// </summary>
    public static class Isolated
    {
        static readonly string dir = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);
        static readonly HashSet<string> own = new HashSet<string> { "HitBall", "UnityEngine", "FairyGUI", "Wb", "DOTween", "WbAESLibrary", "host", "HongbaoServer", "HitBall.Tests" };

        class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
            }
        }

        public static string NewSave()
        {
            return Directory.CreateTempSubdirectory("hitball-test-").FullName;
        }

        public static void Run(Action body) { Invoke(body, new object[0]); }

        public static void Run(Action<string> body, string arg) { Invoke(body, new object[] { arg }); }

        static void Invoke(Delegate body, object[] args)
        {
            Module module = new Context().LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).ManifestModule;
            MethodBase method = module.ResolveMethod(body.Method.MetadataToken);
            object target = null;
            if (!method.IsStatic)
            {
                FieldInfo single = method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (single == null) throw new ArgumentException("the body must capture nothing");
                target = single.GetValue(null);
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
