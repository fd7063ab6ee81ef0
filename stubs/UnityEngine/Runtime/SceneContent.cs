// Stand-in for the content of the game's scenes and prefabs (not rebuilt): only the components a blank object cannot serve.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneContent
    {
        // (scene name or Resources path, "*" at the end = any path so starting; "Script.field", "" = the root object itself;
        //  one part per array element: components joined by '+', "Name*5" = five such elements, "9" = nine blank elements;
        //  on the root or an element, "m_field=value" = a serialized value the prefab holds)
        internal static readonly List<(string path, string field, string[] parts)> Table = new List<(string, string, string[])>
        {
            ("GameLobby", "UIPanelLobby.m_panel", new[] { "UIPanelWeapon", "UIPanelRune", "UIPanelSkill", "UIPanelRelic", "UIPanelShop", "UIPanelMain", "UIPanelMission", "UIPanelBook" }),
            ("GameLobby", "UIPanelLobby.m_btnTab", new[] { "UISprite*5" }),
            ("GameLobby", "UIPanelLobby.m_obReinforceDoubleSuccess", new[] { "OnceAnimation" }),
            ("GameLobby", "UIPanelLobby.m_obReinforceSuccess", new[] { "OnceAnimation" }),
            ("GameLobby", "UIPanelLobby.m_obReinforceFailed", new[] { "OnceAnimation" }),
            ("GameLobby", "UIPanelLobby.m_obMagicSuccess", new[] { "OnceAnimation" }),
            ("GameLobby", "GameLobby.m_camera2d", new[] { "EasyMotion2D.Camera2D" }),
            ("GameLobby", "UIPanelWeapon.m_obContent", new[] { "UIPanelWeaponContent" }),
            ("GameLobby", "UIPanelRune.m_obContent", new[] { "UIPanelRuneContent" }),
            ("GameLobby", "UIPanelRune.m_btnBuySlot4", new[] { "UILabel" }),
            ("GameLobby", "UIPanelRune.m_btnBuySlot5", new[] { "UILabel" }),
            ("GameLobby", "UIPanelSkill.m_obContent", new[] { "UIPanelSkillContent" }),
            ("GameLobby", "UIPanelRelic.m_obContent", new[] { "UIPanelRelicContent" }),
            ("GameLobby", "UIPanelShop.m_obContent", new[] { "UIPanelShopContent" }),
            ("GameLobby", "UIPanelMain.m_obContent", new[] { "UIPanelMainContent" }),
            ("GameLobby", "UIPanelMission.m_obContent", new[] { "UIPanelMissionContent" }),
            ("GameLobby", "UIPanelBook.m_obContent", new[] { "UIPanelBookContent" }),
            ("GameAdventure", "GameAdventure.m_camera2d", new[] { "EasyMotion2D.Camera2D" }),
            ("GameAdventure", "GameAdventure.m_camera2dLayer01", new[] { "EasyMotion2D.Camera2D" }),
            ("GameAdventure", "GameAdventure.m_camera2dLayer02", new[] { "EasyMotion2D.Camera2D" }),
            ("GameAdventure", "GameAdventure.m_obPlayer", new[] { "UnityEngine.Rigidbody+EasyMotion2D.SpriteAnimation" }),
            ("GamePlay", "UIPanelPlay.m_animFlyWord", new[] { "UILabel" }),
            ("GameLobby", "UIPanelLobby.m_buff", new[] { "m_index=0", "m_index=1", "m_index=2" }),
            ("GamePlay", "UIPanelPlay.m_buff", new[] { "m_index=0", "m_index=1", "m_index=2" }),
            ("GamePlay", "UIPanelPlay.m_obAbility", new[] { "m_index=0", "m_index=1", "m_index=2", "m_index=3", "m_index=4", "m_index=5" }),
            ("GamePlay", "", new[] { "UIPanelTutorial" }),
            ("GameLobby", "", new[] { "UIPanelTutorial" }),
            ("Game*", "UIPanelTutorial.m_object", new[] { "23" }),
            ("GameTitle", "", new[] { "UIPanelTitle" }),
            ("GamePlay", "GamePlay.m_camera2d", new[] { "EasyMotion2D.Camera2D" }),
            ("Panel/PanelSelectStage", "UIPanelSelectStage.m_obContent", new[] { "UIPanelSelectStageContent+UISprite" }),
            ("Prefabs/Sword/Blade*", "", new[] { "GSword+EasyMotion2D.SpriteRenderer+UnityEngine.BoxCollider" }),
            ("Prefabs/Enemy/M*", "", new[] { "GEnemy+EasyMotion2D.SpriteAnimation+EasyMotion2D.SpriteRenderer" }),
            ("Prefabs/Gen/Anti-Cheat Toolkit Detectors", "", new[] { "AntiCheatManager" }),
            ("Prefabs/Gen/EffDust", "", new[] { "OnceAnimation" }),
            ("Prefabs/Gen/DropRunePiece", "", new[] { "GObjectDrop+EasyMotion2D.SpriteAnimation+EasyMotion2D.SpriteRenderer" }),
            ("Panel/*", "", new[] { "UIPanel" }),
            ("Panel/PanelLoading", "", new[] { "UIPanelBasic" }),
            ("Panel/PanelCompose", "UIPanelCompose.m_obContent", new[] { "UIPanelComposeContent" }),
            ("Panel/PanelField", "UIPanelField.m_obMaterial", new[] { "m_index=0", "m_index=1", "m_index=2", "m_index=3", "m_index=4", "m_index=5", "m_index=6", "m_index=7", "m_index=8", "m_index=9" }),
            ("Panel/PanelAdventureStart", "UIPanelAdventureStart.m_obRewardCheck", new[] { "9" }),
            ("Panel/PanelMiniGame00", "UIPanelMiniGame00.m_cards", new[] { "30" }),
            ("Prefabs/Gen/EffDie*", "", new[] { "OnceAnimation" }),
            ("Prefabs/Gen/EffFieldTouch", "", new[] { "OnceAnimation" }),
            ("Prefabs/Gen/EffDouble", "", new[] { "OnceAnimation" }),
            ("Prefabs/Gen/EffAbility*", "", new[] { "OnceAnimation" }),
            ("Prefabs/Gen/EffGetMat*", "", new[] { "UIGetMat" }),
            ("Prefabs/Gen/Shadow", "", new[] { "EasyMotion2D.SpriteRenderer" }),
            ("Prefabs/Gen/MiniGame_M*", "", new[] { "GClientMiniGame+EasyMotion2D.SpriteAnimation+EasyMotion2D.SpriteRenderer" }),
            ("Prefabs/Gen/MiniGame_M01", "", new[] { "m_idnr=1" }),
            ("Prefabs/Sword/SwordInfo*", "", new[] { "UISwordInfo" }),
            ("Prefabs/Adventure/Obstacle*", "", new[] { "GAdventureObstacle" }),
            ("Prefabs/Adventure/Object*", "", new[] { "GAdventureItem" }),
        };
    }
}
