// Stand-in for the Xbox 360 avatar system of Microsoft.Xna.Framework.GamerServices (descriptions,
// animations and the avatar renderer), which MonoGame does not have. The renderer draws nothing;
// the animations keep time and give each bone a plain pose, so the game's own playback runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Celebrate,
        Clap,
        MaleCry,
        MaleConfused,
    }

    public enum AvatarRendererState
    {
        Loading,
        Ready,
    }

    /// <summary>
    /// The avatar's face. The stand-in renderer draws no face, so it holds nothing.
    /// </summary>
    public struct AvatarExpression
    {
    }

    /// <summary>
    /// What an avatar looks like. Every gamer gets a plain one at once.
    /// </summary>
    public class AvatarDescription
    {
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            IAsyncResult result = Task.FromResult(new AvatarDescription());
            if (callback != null)
                callback(result);
            return result;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    /// <summary>
    /// Draws nothing: there is no avatar renderer here.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
        }

        public AvatarRendererState State
        {
            get { return AvatarRendererState.Ready; }
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 LightDirection { get; set; }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A preset animation. It keeps time like the real one; its pose lifts every bone by the
    /// preset's number plus the part of the animation played, which is all the stand-in needs.
    /// </summary>
    public class AvatarAnimation
    {
        #region Fields

        private const int BoneCount = 71;
        private AvatarAnimationPreset preset;
        private TimeSpan currentPosition = TimeSpan.Zero;
        private TimeSpan length = TimeSpan.FromSeconds(4);

        #endregion

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            this.preset = animationPreset;
        }

        #region Properties

        public TimeSpan CurrentPosition
        {
            get { return this.currentPosition; }
            set { this.currentPosition = value; }
        }

        public TimeSpan Length
        {
            get { return this.length; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get
            {
                float lift = (int)this.preset + (float)(this.currentPosition.TotalSeconds / this.length.TotalSeconds);
                Matrix[] bones = new Matrix[BoneCount];
                for (int i = 0; i < BoneCount; i++)
                    bones[i] = Matrix.CreateTranslation(0f, lift, 0f);
                return new ReadOnlyCollection<Matrix>(bones);
            }
        }

        #endregion

        /// <summary>
        /// Moves the animation on; without loop it stops at its end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            this.currentPosition += elapsedAnimationTime;
            if (this.currentPosition >= this.length)
            {
                if (loop)
                    this.currentPosition = TimeSpan.FromTicks(this.currentPosition.Ticks % this.length.Ticks);
                else
                    this.currentPosition = this.length;
            }
        }
    }
}
