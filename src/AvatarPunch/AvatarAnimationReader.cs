/*
 * Turns the compiled animation stream into an AvatarAnimationEx. The stream holds one shared frame
 * count, then a second integer that only decides whether bone data follows, then for each of the
 * BoneCount bones its own stored frame count and that many matrices. Each matrix is split into a
 * rotation quaternion and a translation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarPunch
{
    /// <summary>
    /// Runtime reader that loads AvatarAnimationEx content.
    /// </summary>
    public class AvatarAnimationReader : ContentTypeReader<AvatarAnimationEx>
    {
        public const int BoneCount = AvatarRenderer.BoneCount;

        protected override AvatarAnimationEx Read(ContentReader input, AvatarAnimationEx existingInstance)
        {
            // Read encoded data from the content pipeline.
            int frameCount = input.ReadInt32();

            AvatarAnimationEx.SFrame[] frames = new AvatarAnimationEx.SFrame[BoneCount];
    
            Matrix boneMatrix;
            int noFramesOfSomeBone = input.ReadInt32();
            int i,j;
            // If the second integer is zero or negative, no bone entries are filled and the array
            // is passed on as allocated.
            if (noFramesOfSomeBone > 0)
            {

                for (i = 0; i < frames.Length; ++i)
                {
                    //   Numero de frames
                    int numFrames = input.ReadInt32(); 


                    //  Cada hueso, una lista
                    frames[i] = new AvatarAnimationEx.SFrame();
                    // The arrays are sized by the shared frameCount, not numFrames, so every bone
                    // covers the same frame range.
                    frames[i].translation = new Vector3[frameCount];
                    frames[i].rotation = new Quaternion[frameCount];    
                    for (j = 0; j < frameCount; j++)
                    {

                        // Frames past a bone's own count are padded: with frameCount 30 and
                        // numFrames 20, frames 20 to 29 get identity rotation and zero
                        // translation.
                        if (j < numFrames)
                        {
                        //  Huesos
                            boneMatrix = input.ReadMatrix(); 

                         //   uno por uno, en cada elemento de la lista
                            frames[i].rotation[j] = Quaternion.CreateFromRotationMatrix(boneMatrix);
                            frames[i].translation[j] = boneMatrix.Translation;
                        }
                        else
                        {
                     //       NO LO ASIGNA Y LIMPIA TAMBIEN
                            frames[i].rotation[j] = Quaternion.Identity;
                            frames[i].translation[j] = Vector3.Zero;
                        }
                    }
                }
            }
            return new AvatarAnimationEx(frames, frameCount);
        }
    }
}
