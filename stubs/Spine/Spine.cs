// Stand-in of the Spine runtime for Unity (Spine.Unity), written from the calls that the game
// makes: a skeleton data asset holding the atlases of the player's skins, and the animator that
// holds it. Nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class SkeletonData
    {
    }
}

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public AtlasAsset(string name) { this.name = name; }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public void Clear() { }
        public SkeletonData GetSkeletonData(bool quiet)
        {
            return new SkeletonData();
        }
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public void Initialize(bool overwrite)
        {
        }
    }
}
