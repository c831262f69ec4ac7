// The assets that Resources.Load and LoadAll ask for, as the game's Resources folder holds them:
// prefabs built here, blank placeholder sprites, silent clips and the skins' atlases.
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using static RyanaHost.Kit;

namespace RyanaHost
{
    public static class Assets
    {
        public const int SkinCount = 4;

        public static void Register()
        {
            Resources.Register("System/GameSounds", Engine.BuildAsset(() =>
            {
                GameObject go = Go("GameSounds");
                FillClips(go.Add<GameSounds>());
                return go;
            }));
            for (int i = 1; i <= SkinCount; i++)
            {
                Resources.Register("MotoRyanaAtlas/MotoSkins/M" + i.ToString("00") + "_Atlas", new AtlasAsset("M" + i.ToString("00") + "_Atlas"));
                Resources.Register("MotoRyanaAtlas/RyanaSkins/R" + i.ToString("00") + "_Atlas", new AtlasAsset("R" + i.ToString("00") + "_Atlas"));
            }
            LevelAssets.Register();
        }
    }
}
