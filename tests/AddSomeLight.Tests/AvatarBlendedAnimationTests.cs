/*
 * Checks blending against AvatarAnimation poses, which lift every bone by the preset's number plus
 * the fraction played, so one bone's height tells which pose is shown and how far the blend has
 * gone.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using MoodLight;
using Xunit;

namespace AddSomeLight.Tests
{
    public class AvatarBlendedAnimationTests
    {
        [Fact]
        public void PlayBlendsFromTheShownPoseIntoTheNewAnimation()
        {
            AvatarAnimation clap = new AvatarAnimation(AvatarAnimationPreset.Clap);
            AvatarBlendedAnimation blended = new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Stand0));
            blended.Update(TimeSpan.FromSeconds(1), false);
            // Stand0 after 1 of its 4 seconds lifts each bone to 0 + 0.25.
            float shown = blended.BoneTransforms[0].Translation.Y;

            blended.Play(clap);
            Assert.Equal(shown, blended.BoneTransforms[0].Translation.Y);

            blended.Update(TimeSpan.FromSeconds(0.1), false);
            float blending = blended.BoneTransforms[0].Translation.Y;
            // Clap is preset 9, so after 0.1 s its bone is at 9.025. The blend is 0.1 / 0.25 = 0.4
            // done, giving 0.25 + 0.4 × 8.775 ≈ 3.76.
            Assert.InRange(blending, shown + 1f, clap.BoneTransforms[0].Translation.Y - 1f);

            blended.Update(TimeSpan.FromSeconds(1), false);
            // Once past the 0.25 s blend, the clap's own pose is returned unchanged.
            Assert.Equal(clap.BoneTransforms, blended.BoneTransforms);
        }

        [Fact]
        public void PlayStartsTheAnimationFromItsBeginning()
        {
            AvatarAnimation clap = new AvatarAnimation(AvatarAnimationPreset.Clap);
            // Started two seconds in, so that the reset to zero by Play shows.
            clap.Update(TimeSpan.FromSeconds(2), false);
            AvatarBlendedAnimation blended = new AvatarBlendedAnimation(new AvatarAnimation(AvatarAnimationPreset.Stand0));

            blended.Play(clap);

            Assert.Equal(TimeSpan.Zero, clap.CurrentPosition);
        }
    }
}
