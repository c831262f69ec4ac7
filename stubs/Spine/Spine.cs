// Stand-in of the Spine runtime for Unity (Spine.Unity), written from the calls that the game
// makes: a skeleton data asset holding the atlases of the player's skins, and the animator that
// rebuilds its skeleton from them. Nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class SkeletonData
    {
        public readonly Spine.Unity.AtlasAsset[] atlases;
        internal SkeletonData(Spine.Unity.AtlasAsset[] atlases) { this.atlases = atlases; }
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
        private SkeletonData m_skeletonData;
        public void Clear() { m_skeletonData = null; }
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (m_skeletonData == null) m_skeletonData = new SkeletonData((AtlasAsset[])atlasAssets.Clone());
            return m_skeletonData;
        }
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The skeleton in use, rebuilt by Initialize from the data asset's atlases.</summary>
        public SkeletonData skeleton { get; private set; }
        public void Initialize(bool overwrite)
        {
            if (overwrite || skeleton == null) skeleton = skeletonDataAsset.GetSkeletonData(false);
        }
    }
}

// The game names this namespace in a using directive and uses nothing of it; a namespace
// reaches another assembly only through a type, so it holds one empty marker.
namespace SpriteKitWrapper { public static class SpriteKit { } }
