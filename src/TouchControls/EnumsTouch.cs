/*
 * Declares the touch-input enums; EArrowType, EUpdateMode and ETouchPhase use -1 for none, off or
 * no touch.
 */
using UnityEngine;
namespace TouchControls
{
    public enum EAxisType : byte { Horizontal, Vertical }
    public enum EActionEvent : byte { Down, Press, Up, Click }
    public enum EArrowType : int { none = -1, UP, DOWN, LEFT, RIGHT };
    public enum EUpdateMode { Normal, Late, Fixed, OFF = -1 }
    public enum ETouchPhase { Began, Moved, Stationary, Ended, NoTouch = -1 }
}
