using System;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

namespace Zenmevel.Universal {
    #region AbstractZenmevelControl

    public delegate void ZenmevelControlMouseoverDelegate();

    /// <summary>
    /// Controls are basically fancy controls that are added to AbstractZenmevelWindow. Most known/pretty GUI controls derive from this. If you are looking to add
    /// your own GUI control, you'll derive from this, and override any of the methods that are relevant. Mostly this is for drawing and touching the native
    /// EventUse stuff.
    /// </summary>
    public abstract class AbstractZenmevelControl {
        public ZenmevelControlMouseoverDelegate MouseoverDelegate = null;

        /// <summary>
        /// An optional tooltip 
        /// </summary>
        public readonly List<string> TooltipContents = new List<string>();
        
        /// <summary>
        /// If this is true, then the control will render
        /// </summary>
        public bool IsEnabled = true;
        /// <summary>
        /// If this is true, then the control will render
        /// </summary>
        public bool IsVisible = true;

        /// <summary>
        /// The X position of the top-left corner of this control, in pixels, relative to its parent
        /// </summary>
        public int RelativeX {
            get {
                return (int)childBounds.x;
            }
            set {
                childBounds.x = value;
            }
        }


        /// <summary>
        /// The Y position of the top-left corner of this control, in pixels, relative to its parent. Note!! This is OFFSET FROM THE TOP OF THE WINDOW,
        /// and NOT the normal sort of "negative y is below the origin" code that you might expect from mathematical coordinate systems.
        /// </summary>
        public int RelativeY {
            get {
                return (int)childBounds.y;
            }
            set {
                childBounds.y = value;
            }
        }
        
        /// <summary>
        /// The width of this control, in pixels
        /// </summary>
        public int Width {
            get {
                return (int)childBounds.width;
            }
            set {
                childBounds.width = value;
            }
        }
        
        /// <summary>
        /// The height of this control, in pixels
        /// </summary>
        public int Height {
            get {
                return (int)childBounds.height;
            }
            set {
                childBounds.height = value;
            }
        }
        /// <summary>
        /// INTERNAL ONLY DO NOT CALL OR MODIFY THIS REFERENCE
        /// </summary>
        public Rect __GetChildBoundsInternal() {
            return childBounds;
        }
        

        public virtual void StartFrame() { }
        public virtual void EndFrame() { }
        public virtual void OnPreShow() { }

        public virtual void OnInput(Vector3 MousePositionFromParentTopLeft) { }
        public virtual void HandleMouseWheel(float MouseWheelDelta) { }

        /// <summary>
        /// If you want to add special rendering in which you set up your own sprite native MBs, or whatever, then implement this, as every control has a
        /// chance to render itself "outside" of the GUI, and the GUI itself doesn't render stuff itself really any more, so having this now basically covers
        /// everything. Note that DrawLayer should be kept in mind (call UnityRenderer.HighestDepth on it). Also, color is a hint at what you should use as your own
        /// main color for drawing, but is not mandatory to use, of course.
        /// </summary>
        public virtual void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) { }

        /// <summary>
        /// If you want to add special rendering in which you set up your own sprite native MBs, or whatever, then implement this, as every control has a
        /// chance to render itself "outside" of the GUI, and the GUI itself doesn't render stuff itself really any more, so having this now basically covers
        /// everything. Note that DrawLayer should be kept in mind (call UnityRenderer.HighestDepth on it). Also, color is a hint at what you should use as your own
        /// main color for drawing, but is not mandatory to use, of course.
        /// </summary>
        public virtual void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) { }
        public virtual void RecalculateChildBounds() { }
        
        protected Rect childBounds = new Rect();

        /// <summary>
        /// Anchor basically tells you how to position the element if you resize the window after creating it. Default for most controls
        /// is TopLeft.
        /// </summary>    
        public ZenmevelAnchor Anchor = ZenmevelAnchor.TopLeft;
        /// <summary>
        /// The anchor turns the relative childBounds into bounds inside the given parent rectangle.
        /// </summary>
        public Rect GetBounds(Rect ParentBounds) {
            return Anchor.DetermineWhereChildGoesBasedOnTheRestOfWindowAndInternalAnchorType(ParentBounds, childBounds);
        }
    }

    #endregion



}
