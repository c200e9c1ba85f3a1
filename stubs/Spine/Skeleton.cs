// Stand-in for the Spine runtime (Spine): a skeleton of bones with plain values and world rotation/position
// follow-through; no animation, no drawing.
using System.Collections.Generic;

namespace Spine
{
    public class Animation { }

    public class Bone
    {
        public string name;
        public Bone parent;
        public float x, y, rotation;
        // Kept by UpdateWorldTransform (skeleton space; scale and shear are not modelled).
        public float worldX, worldY, worldRotation;

        // The world angle of the bone's x axis.
        public float WorldRotationX => worldRotation;

        public void UpdateWorldTransform()
        {
            if (parent == null)
            {
                worldX = x; worldY = y; worldRotation = rotation;
                return;
            }
            double r = parent.worldRotation * System.Math.PI / 180, cos = System.Math.Cos(r), sin = System.Math.Sin(r);
            worldX = parent.worldX + (float)(x * cos - y * sin);
            worldY = parent.worldY + (float)(x * sin + y * cos);
            worldRotation = parent.worldRotation + rotation;
        }
    }

    public class Skeleton
    {
        public float a = 1;
        // Parents before children.
        public List<Bone> bones = new List<Bone>();

        public Bone FindBone(string boneName) => bones.Find(b => b.name == boneName);

        public void UpdateWorldTransform()
        {
            foreach (Bone b in bones)
                b.UpdateWorldTransform();
        }

        internal Skeleton Copy()
        {
            var copy = new Skeleton { a = a };
            foreach (Bone b in bones)
                copy.bones.Add(new Bone { name = b.name, parent = b.parent == null ? null : copy.bones[bones.IndexOf(b.parent)], x = b.x, y = b.y, rotation = b.rotation });
            copy.UpdateWorldTransform();
            return copy;
        }
    }
}
