/*
 * Timeline behaviour that only carries two flags, flipX and flipY, with no overridden callbacks.
 */
using UnityEngine.Playables;
using System;

[Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour
{
    public bool flipX;
    public bool flipY;
}
