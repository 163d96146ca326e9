/*
 * Enumerates animation kinds (eight idle variants, then reactions) and the selectable mood
 * effects.
 */
namespace MoodLight
{
    public enum AnimationType
    {
        // Idle 1 bis 8
        Idle1=0, Idle2, Idle3, Idle4, Idle5, Idle6, Idle7, Idle8,
        // Reactioins_____________________
        celebrate,
        clap,
        cry,
        confused
    }
        
    // moods
    public enum MoodEnum
    {
        RGBFade,
        SplitFade,
        Twirl,
        Hearts,
        ColorMix,
        Strobo,
        AnalogClock,
        DigitalClock,
        Bubbles1,
        Bubbles2,
        Loader,
        Flowers,
        
        /// <summary>
        /// Kept last so its value, 12, counts the moods above it; add new moods before it.
        /// </summary>
        enumLength
    }
}
