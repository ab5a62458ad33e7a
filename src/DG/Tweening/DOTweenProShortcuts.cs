/*
 * Adds DOSpiral extension methods that drive a Transform's local position or a Rigidbody's world
 * position through DOTween's SpiralPlugin. Each overload first normalises its arguments. It then
 * builds a tween whose end value is the spiral axis, tags the tween with the target, and copies
 * the remaining settings into the tween's plugin options before returning it.
 */
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Additional shortcuts
	/// </summary>
	public static class DOTweenProShortcuts
	{
        /// <summary>
        /// Runs once before the first use of this class and constructs a SpiralPlugin instance,
        /// which is not kept.
        /// </summary>
        static DOTweenProShortcuts() {
            new SpiralPlugin();
        }
        #region SpiralPlugin
        // SPIRALPLUGIN ██████████████████████████████████████████████████

        /// <summary>
        /// Spiral animation plugin shortcut.
        /// </summary>
        public static Tweener DOSpiral(
            this Transform target, float duration, 
            Vector3? axis = null, 
            SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0, bool snapping = false)
        {
            // A speed that is zero, or within float tolerance of zero, becomes 1. A missing or
            // zero axis falls back to Vector3.forward, so the plugin always receives a usable
            // direction.
            if( Mathf.Approximately(speed, 0) )speed = 1;
            if(axis == null || axis.Value == Vector3.zero)axis = Vector3.forward;
            var t = DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration)
                .SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            
            return t;
        }

        /// <summary>
        /// Spiral animation plugin shortcut.
        /// </summary>
        public static Tweener DOSpiral(
            this Rigidbody target, float duration, 
            Vector3? axis = null, 
            SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0, bool snapping = false)
        {
            if( Mathf.Approximately(speed, 0) )speed = 1;
            if(axis == null || axis.Value == Vector3.zero)axis = Vector3.forward;
            // MovePosition moves the body through the physics engine instead of writing its
            // position directly, unlike the Transform overload.
            var t = DOTween.To(SpiralPlugin.Get(), () => target.position, target.MovePosition, axis.Value, duration)
                .SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            
            return t;
        }

        #endregion
	}
}
