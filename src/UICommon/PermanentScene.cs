/*
 * Maps each handled SceneAtPermanentMemory value to its scene command string from Scenes, for
 * example Home to Scenes.Home. Any other value yields null, which callers must handle.
 */
using UnityEngine;

using System;
using UICommon;
using UnityExtern;

namespace UICommon
{
    public class PermanentScene
    {
        public static String GetPermanentSceneAsset(SceneAtPermanentMemory scene)
        {
            switch (scene)
            {
                case SceneAtPermanentMemory.Home:
                    return Scenes.Home;
                case SceneAtPermanentMemory.CardEdit:
                    return Scenes.CardGroupEdit;
                case SceneAtPermanentMemory.CardEnhandce:
                    return Scenes.CardEnhanced;
                case SceneAtPermanentMemory.SelectLevel:
                    return Scenes.SelectLevel;
                default:
                    return null;
            }
        }
    }
}
