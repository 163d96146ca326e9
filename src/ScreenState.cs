/*
 * Names four screen states: transitioning on or off, active and hidden.
 */
namespace MoodLight
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
