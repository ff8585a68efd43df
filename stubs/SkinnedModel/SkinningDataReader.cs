// Replacement content reader for SkinningData (the SkinnedModel sample library of XNA). The .xnb
// payload: the clip count, then per clip its name, duration in ticks, keyframe count and
// keyframes (bone Int32, time in ticks Int64, transform Matrix); then the bone count and, per
// bone, its bind pose, its inverse bind pose and its parent index.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            int numClips = input.ReadInt32();
            for (int i = 0; i < numClips; i++)
            {
                string nombre = input.ReadString();
                TimeSpan duracion = TimeSpan.FromTicks(input.ReadInt64());
                int numKeyframes = input.ReadInt32();
                List<Keyframe> keyframes = new List<Keyframe>(numKeyframes);
                for (int j = 0; j < numKeyframes; j++)
                    keyframes.Add(new Keyframe(input.ReadInt32(), TimeSpan.FromTicks(input.ReadInt64()), input.ReadMatrix()));
                clips.Add(nombre, new AnimationClip(duracion, keyframes));
            }

            int numHuesos = input.ReadInt32();
            List<Matrix> bindPose = new List<Matrix>(numHuesos);
            List<Matrix> inverseBindPose = new List<Matrix>(numHuesos);
            List<int> jerarquia = new List<int>(numHuesos);
            for (int i = 0; i < numHuesos; i++)
            {
                bindPose.Add(input.ReadMatrix());
                inverseBindPose.Add(input.ReadMatrix());
                jerarquia.Add(input.ReadInt32());
            }
            return new SkinningData(clips, bindPose, inverseBindPose, jerarquia);
        }
    }
}
