using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace MoodLight
{
    /// <summary>
    /// Plays one avatar animation at a time. Play starts another animation from its beginning and
    /// blends from the pose shown at that moment into it over BlendTime, so the avatar does not
    /// snap from one pose to the next.
    /// </summary>
    class AvatarBlendedAnimation
    {
        #region Private File Members

        private static readonly TimeSpan BlendTime = TimeSpan.FromSeconds(0.25);

        private AvatarAnimation currentAnimation;
        private Matrix[] blendFromPose;
        private TimeSpan blendPosition;

        #endregion

        #region Constructor

        public AvatarBlendedAnimation(AvatarAnimation animation)
        {
            this.currentAnimation = animation;
            this.blendPosition = BlendTime;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The playing animation's pose, mixed with the pose it was started from while the blend
        /// runs: each bone's scale and position are interpolated and its rotation is slerped.
        /// </summary>
        public IList<Matrix> BoneTransforms
        {
            get
            {
                IList<Matrix> targetPose = this.currentAnimation.BoneTransforms;
                if (this.blendPosition >= BlendTime)
                    return targetPose;

                float amount = (float)(this.blendPosition.TotalSeconds / BlendTime.TotalSeconds);
                Matrix[] bones = new Matrix[targetPose.Count];
                for (int i = 0; i < bones.Length; i++)
                {
                    Vector3 fromScale, toScale, fromTranslation, toTranslation;
                    Quaternion fromRotation, toRotation;
                    this.blendFromPose[i].Decompose(out fromScale, out fromRotation, out fromTranslation);
                    targetPose[i].Decompose(out toScale, out toRotation, out toTranslation);
                    bones[i] = Matrix.CreateScale(Vector3.Lerp(fromScale, toScale, amount)) *
                        Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount)) *
                        Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
                }
                return bones;
            }
        }

        public AvatarExpression Expression
        {
            get { return this.currentAnimation.Expression; }
        }

        #endregion

        #region Playback

        /// <summary>
        /// Starts the animation from its beginning, blending into it from the current pose.
        /// </summary>
        public void Play(AvatarAnimation animation)
        {
            IList<Matrix> currentPose = this.BoneTransforms;
            this.blendFromPose = new Matrix[currentPose.Count];
            currentPose.CopyTo(this.blendFromPose, 0);

            this.currentAnimation = animation;
            this.currentAnimation.CurrentPosition = TimeSpan.Zero;
            this.blendPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// Advances the playing animation and the blend into it.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            this.currentAnimation.Update(elapsedAnimationTime, loop);
            if (this.blendPosition < BlendTime)
                this.blendPosition += elapsedAnimationTime;
        }

        #endregion
    }
}
