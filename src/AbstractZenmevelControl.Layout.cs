using System;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

    #region AbstractZenmevelControl

    /// <summary>
    /// Controls are basically fancy controls that are added to AbstractZenmevelWindow. Most known/pretty GUI controls derive from this. If you are looking to add
    /// your own GUI control, you'll derive from this, and override any of the methods that are relevant. Mostly this is for drawing and touching the native
    /// EventUse stuff.
    /// </summary>
    public abstract partial class AbstractZenmevelControl {
        /// <summary>
        /// An optional tooltip 
        /// </summary>
        public readonly List<string> TooltipContents = new List<string>();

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
        public virtual void RecalculateChildBounds() { }
    }

    #endregion




