/*
 * Loads, animates and draws one local player's Xbox avatar. BeginGetAvatarDescription starts an
 * asynchronous fetch of the gamer's avatar. Update polls that fetch each frame, and once it
 * completes, GetAvatarDescription builds the renderer, its light and, through SetCamera, its
 * matrices. LoadContent must run first, because Update and Draw use the animation table and
 * blended animation it creates. They touch them only once a renderer exists and reports Ready. The
 * animation to play is shared with other game code through GameSettings.CurrentAvatarAnimation,
 * indexed by player, and a finished animation falls back to a random stand.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace MoodLight
{
    class Avatar
    {
        #region Private File Members

        /// <summary>
        /// Cast to int to index this player's slot in GameSettings.CurrentAvatarAnimation and to
        /// offset this avatar's camera in SetCamera.
        /// </summary>
        private PlayerIndex playerIndex; // Valid players: 0, 1, 2, 3

        /// <summary>
        /// Pending fetch handle from BeginGetAvatarDescription; it is only read while
        /// getAvatarRequested is true, and Update clears it once consumed.
        /// </summary>
        private IAsyncResult result;
        private bool getAvatarRequested;
        private AvatarDescription avatarDescription;
        private AvatarRenderer avatarRenderer;

        private AvatarBlendedAnimation blendedAnimation;
        /// <summary>
        /// Indexed by casting an AnimationType, so the enum's values must line up with the slots
        /// filled in LoadContent: 0 to 7 hold stand presets and 8 to 11 hold reactions.
        /// </summary>
        private AvatarAnimation[] avatarAnimations;
        /// <summary>
        /// Starts at the enum's zero value, which maps to slot 0, the same stand that
        /// blendedAnimation is built with.
        /// </summary>
        private AnimationType currentAnimation;

        #endregion

        #region Constructor

        public Avatar(PlayerIndex _playerIndex)
        {
            playerIndex = _playerIndex;
            getAvatarRequested = false;
        }

        #endregion

        #region Load Content

        public void LoadContent(ContentManager content)
        {
            // Load all the avatar animations
            // We load all the idle animations here to increase variation in player idles
            avatarAnimations = new AvatarAnimation[12];
            avatarAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            avatarAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            avatarAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            avatarAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            avatarAnimations[4] = new AvatarAnimation(AvatarAnimationPreset.Stand4);
            avatarAnimations[5] = new AvatarAnimation(AvatarAnimationPreset.Stand5);
            avatarAnimations[6] = new AvatarAnimation(AvatarAnimationPreset.Stand6);
            avatarAnimations[7] = new AvatarAnimation(AvatarAnimationPreset.Stand7);
            avatarAnimations[8] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            avatarAnimations[9] = new AvatarAnimation(AvatarAnimationPreset.Clap);
            avatarAnimations[11] = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);
            avatarAnimations[10] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);

            // Setup the avatar animations
            blendedAnimation = new AvatarBlendedAnimation(avatarAnimations[0]);
        }

        #endregion 

        #region Update

        public void Update(float elapsedTime)
        {
            // The flag is checked first so that result is never read when no fetch is pending;
            // completion is polled here rather than signalled by a callback.
            if (getAvatarRequested && result.IsCompleted)
            {
                GetAvatarDescription(result);
                getAvatarRequested = false;
                result = null;
            }

            if (avatarRenderer != null && avatarRenderer.State == AvatarRendererState.Ready)
            {
                blendedAnimation.Update(TimeSpan.FromSeconds(elapsedTime), false);

                // Other code requests an animation for this player by writing this player's slot
                // in the shared array.
                if (GameSettings.CurrentAvatarAnimation[(int)playerIndex] != currentAnimation)
                    PlayAnimation(GameSettings.CurrentAvatarAnimation[(int)playerIndex]);

                // Return to the idle animation when it's done
                if (avatarAnimations[(int)currentAnimation].CurrentPosition == avatarAnimations[(int)currentAnimation].Length)
                    PlayRandomIdle();
            }
        }
        #endregion

        #region Draw

        public void Draw()
        {
            if (avatarRenderer != null && avatarRenderer.State == AvatarRendererState.Ready)
            {
                IList<Matrix> bones = blendedAnimation.BoneTransforms;
                AvatarExpression expression = blendedAnimation.Expression;

                avatarRenderer.Draw(bones, expression);
            }
        }
        #endregion

        #region Retrieving the Gamer's Avatar

        public void BeginGetAvatarDescription(Gamer gamer)
        {
            // No callback or state object is passed; Update detects completion by polling
            // result.IsCompleted.
            result = AvatarDescription.BeginGetFromGamer(gamer, null, null);
            getAvatarRequested = true;
        }

        public void GetAvatarDescription(IAsyncResult result)
        {
            // Save time
            if (!result.IsCompleted)
                return;

            if (result != null)
            {
                try
                {
                    avatarDescription = AvatarDescription.EndGetFromGamer(result);
                }
                catch
                {
                }
            }
            // If an avatar could not be retrieved, randomize one
            if (avatarDescription == null)
            {
                avatarDescription = AvatarDescription.CreateRandom();
            }
            
            avatarRenderer = new AvatarRenderer(avatarDescription);
            // Directional light
            float angle = 45f / 180 * (float)Math.PI;
            Vector3 lightDirection = new Vector3((float)Math.Cos(angle), -1f, (float)Math.Sin(angle));
            lightDirection.Normalize();

            avatarRenderer.LightDirection = lightDirection;

            // Must set camera after you change the screen resolution in GameSettings
            SetCamera();
        }

        public void RemoveAvatarDescription()
        {
            avatarDescription = null;
            // The renderer exists only once the description was fetched, which waits until the
            // menus are closed; a player can sign out before that.
            if (avatarRenderer != null)
                avatarRenderer.Dispose();
            // With the renderer null, Update and Draw skip this avatar until a new description is
            // fetched.
            avatarRenderer = null;
        }

        private void SetCamera()
        {
            Vector3 modelPosition = new Vector3(0, .5f, 0);
            Vector3 modelScale = new Vector3(300, 300, 300);
            Vector3 modelRotation = new Vector3(0, MathHelper.Pi, 0);

            Vector2 cameraTarget = new Vector2(960, 540);
            // Each player's camera sits 200 units further along X from the shared target: player 0
            // at 1120, player 3 at 1720, so every avatar appears at a different horizontal offset.
            Vector2 cameraPosition = new Vector2(1120 + 200 * (int)playerIndex, 930);

            // The model is shifted by -modelPosition, scaled by 300 times GameSettings.Scale,
            // given a half turn about Y, then moved back and placed 50 scaled units along -Z.
            Matrix world = Matrix.CreateTranslation(-modelPosition) *
                // Yes, the ordering of operations does matter.
                Matrix.CreateScale(modelScale * GameSettings.Scale) *
                Matrix.CreateRotationX(modelRotation.X) *
                Matrix.CreateRotationY(modelRotation.Y) *
                Matrix.CreateRotationZ(modelRotation.Z) *
                Matrix.CreateTranslation(new Vector3(0, 0, -50) * GameSettings.Scale + modelPosition);

            Matrix view = Matrix.CreateTranslation(cameraPosition.X * GameSettings.Scale, -cameraPosition.Y * GameSettings.Scale, 1) *
                // Yes, the ordering of operations does matter.
                Matrix.CreateRotationY(MathHelper.ToRadians(0)) *
                Matrix.CreateRotationX(MathHelper.ToRadians(0)) *
                Matrix.CreateLookAt(new Vector3(cameraTarget.X * GameSettings.Scale, -cameraTarget.Y * GameSettings.Scale, 30),
                    new Vector3(cameraTarget.X * GameSettings.Scale, -cameraTarget.Y * GameSettings.Scale, 0), Vector3.Up);

            // An orthographic projection sized to the screen resolution, so the avatar's drawn
            // size does not change with its depth.
            Matrix projection = Matrix.CreateOrthographic(GameSettings.ScreenResolution.X, GameSettings.ScreenResolution.Y, -50.0f, 10000.0f);

            avatarRenderer.World = world;
            avatarRenderer.View = view;
            avatarRenderer.Projection = projection;
        }
        private void PlayRandomIdle()
        {
            // Next(7) returns 0 to 6, so the pick is one of the first seven stand slots.
            PlayAnimation((AnimationType)GameSettings.Random.Next(7));
        }

        private void PlayAnimation(AnimationType animation)
        {
            currentAnimation = animation;
            // Writing the shared slot back keeps Update's comparison from restarting this same
            // animation on the next frame.
            GameSettings.CurrentAvatarAnimation[(int)playerIndex] = currentAnimation;
            blendedAnimation.Play(avatarAnimations[(int)currentAnimation]);
        }

        #endregion
    }
}
