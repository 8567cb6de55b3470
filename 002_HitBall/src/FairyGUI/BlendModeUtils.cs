/*
 * Maps each blend mode to a pair of Unity blend factors and a premultiplied-alpha flag, then
 * writes them onto a material. Apply looks up the entry at the mode's integer value in the shared
 * Factors table and sets the source factor, destination factor and color option properties.
 * Override edits a table entry in place, so later Apply calls for that mode use the new factors on
 * any material.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace FairyGUI
{
    public class BlendModeUtils
    {
        public static void Apply(Material mat, BlendMode blendMode)
        {
            // The enum value is used directly as an array index, so a mode whose value is at or
            // past Factors.Length throws IndexOutOfRangeException.
            var factor = Factors[(int)blendMode];
            mat.SetFloat(ShaderConfig.ID_BlendSrcFactor, (float)factor.srcFactor);
            mat.SetFloat(ShaderConfig.ID_BlendDstFactor, (float)factor.dstFactor);
            // Color option 1 is set only for entries built with pma true, and every other entry
            // writes 0. A material reused across modes therefore does not keep the flag from an
            // earlier mode.
            if (factor.pma)
                mat.SetFloat(ShaderConfig.ID_ColorOption, 1);
            else
                mat.SetFloat(ShaderConfig.ID_ColorOption, 0);
        }

        public static void Override(BlendMode blendMode, UnityEngine.Rendering.BlendMode srcFactor, UnityEngine.Rendering.BlendMode dstFactor)
        {
            // BlendFactor is a class, so factor refers to the table's own entry and the
            // assignments below change it for all later callers. The pma flag is left as it was.
            var factor = Factors[(int)blendMode];
            factor.srcFactor = srcFactor;
            factor.dstFactor = dstFactor;
        }

        public class BlendFactor
        {
            public UnityEngine.Rendering.BlendMode srcFactor;
            public UnityEngine.Rendering.BlendMode dstFactor;
            public bool pma;
            public BlendFactor(UnityEngine.Rendering.BlendMode srcFactor, UnityEngine.Rendering.BlendMode dstFactor, bool pma = false)
            {
                this.srcFactor = srcFactor;
                this.dstFactor = dstFactor;
                this.pma = pma;
            }
        }

        /// <summary>
        /// Caution: The sequence should be the same as enum BlendMode
        /// </summary>
        public static BlendFactor[] Factors = {
                new BlendFactor(UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.One, UnityEngine.Rendering.BlendMode.One),
                new BlendFactor(UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.One),
                new BlendFactor(UnityEngine.Rendering.BlendMode.DstColor, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha, true),
                new BlendFactor(UnityEngine.Rendering.BlendMode.One, UnityEngine.Rendering.BlendMode.OneMinusSrcColor, true),
                new BlendFactor(UnityEngine.Rendering.BlendMode.Zero, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.Zero, UnityEngine.Rendering.BlendMode.SrcAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.OneMinusDstAlpha, UnityEngine.Rendering.BlendMode.DstAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.One, UnityEngine.Rendering.BlendMode.Zero),
                new BlendFactor(UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha),
                new BlendFactor(UnityEngine.Rendering.BlendMode.SrcAlpha, UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha)
            };
    }
}
