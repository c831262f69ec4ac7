// Scenes 2..6 "level 1".."level 5" (one scene, LevelController.LevelNumber = level) with what the
// level scripts look up, and the level's prefabs for Resources.Load (LevelAssets).
using System.Globalization;
using Spine.Unity;
using TPManagedDLL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using static RyanaHost.Kit;
using UImage = UnityEngine.UI.Image;

namespace RyanaHost;

/// <summary>
/// Builds a level scene entirely in code: controllers, camera, HUD, countdown, dialogs and
/// tutorials, then the inactive hazard module templates parsed from Modules.
/// </summary>
public static class LevelScene
{
    // Module templates. The player rides on the bottom lane (y -3) and flies up to the top one (y 3).
    // c coin, p punk coin, m message, b mailbox, u power-up, s steampunk item; hazards in HazardType
    // order: W wall, E electric wall, g/G/B gears, L electric light, y eye (pulses), Y eye and O balloon (shoot)
    static readonly string[] Modules =
    {
        "Module01 c2,-3 c4,-3 c6,-3 c8,-3 u12,-3 s16,-3 c18,-3 g5,3 p8,3 G11,3 B18,3",
        "Module02 c2,-3 c4,-3 m8,-3 c12,-3 c14,-3 s18,-3 W6,3 y13,3 L19,3",
        "Module03 c2,-3 c4,-3 b10,-3 p14,-3 s18,-3 L5,3 Y16,3",
        "Module04 p4,-3 c6,-3 c8,-3 u10,-3 s14,-3 c16,-3 E6,3 O18,3",
        "Module05 c2,-3 m6,-3 c10,-3 c12,-3 s16,-3 B6,3 y12,3 W18,3",
        "Module06 c2,-3 c4,-3 b9,-3 c13,-3 u15,-3 s18,-3 E5,3 G12,3 g17,3",
    };

    /// <summary>
    /// The level number reaches the scene only through LevelController.LevelNumber; everything else
    /// built below is the same for every level.
    /// </summary>
    public static void Build(int level)
    {
        Go("LevelController").Add<LevelController>(l => l.LevelNumber = level);
        Go("GameConfig").Add<GameConfig>(c =>
        {
            c.XPDecreasingRate = 1; c.bulletLifetime = 1.5f; c.playerShootingDamageMultiplier = 1; c.musicChangeAtMeters = 500; c.distanceToDestroyOnContinue = 20;
            c.eyeShootingDamage = c.balloonShootingDamage = 10;
            // Per HazardType: collision damage (% of health) and health (bullet hits)
            string[] hazards = { "standardWall", "electricWall", "gearSmall", "gearMedium", "gearBig", "electricLight", "eyeSmall", "eyeBig", "balloon" };
            // The nine prefixes run in HazardType order from Wall to Balloon, so index i pairs
            // each hazard with the i-th damage and the i-th digit of the health string. For i = 0
            // that gives standardWallCollisionDamage 20 and standardWallHealth 3, because the char
            // '3' cast to float is 51 and subtracting '0' (48) leaves 3. EyeBullet and
            // BalloonBullet get no entries.
            for (int i = 0; i < 9; i++) { Set(c, hazards[i] + "CollisionDamage", (float)new[] { 20, 30, 10, 15, 20, 15, 10, 20, 15 }[i]); Set(c, hazards[i] + "Health", (float)"351242132"[i] - '0'); }
        });
        GameObject cam = Go("Main Camera", null, "MainCamera");
        // z -10 keeps the camera in front of the sprites at z 0; x 5 is where its first view is
        // centred.
        cam.transform.position = new Vector3(5, 0, -10);
        cam.Add<Camera>(); cam.Add<CameraController>();
        Image(Ui("Panel Loading", cam.transform).Inactive().transform, "Loading Bar", "LoadingBar");
        Go("BackgroundMusic").Add<AudioSource>(a => a.loop = true);
        Go("BackgroundSFX").Add<AudioSource>(a => { a.clip = Clip("Ambient", 10); a.loop = true; });
        GameObject events = Go("EventSystem");
        events.Add<EventSystem>(); events.Add<StandaloneInputModule>(m => m.submitButton = "x360 Button A");
        GameObject gco = Go("GameController", null, "GameController");
        GameController gc = gco.Add<GameController>();
        FillClips(gco.Add<InterfaceController>(i => i.PauseSprite = Sprite("PauseButton")));
        gco.Add<LeaderboardsController>(); gco.Add<AudioSource>();

        Transform canvas = Ui("Canvas", null).transform;
        canvas.gameObject.Add<UnityEngine.UI.Canvas>(); canvas.gameObject.Add<XboxUIButtonController>(x => x.buttonDelaySet = .2f);
        // HUD; the icons are placed in world units of the camera's first view (the feedback FX fly to them)
        Transform hud = Ui("Panel Interface", canvas).transform;
        foreach (string bar in new[] { "LifeBar", "XPBar" })
        {
            GameObject b = Image(hud, bar, bar).gameObject;
            b.Add<BarController>(c => c.valueType = bar == "XPBar" ? ValueType.XP : ValueType.HP);
            // Both bars share one two-state animator: Normal and DeathIsComing switch on the same
            // DeathIsComing parameter in both directions.
            b.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController("Bar").State("Normal", 1, true).State("DeathIsComing", 1, true)
                .Transition("Normal", "DeathIsComing", "DeathIsComing").Transition("DeathIsComing", "Normal", "DeathIsComing", false));
        }
        Text(hud, "XPNumber").gameObject.Add<FXBouncingUI>();
        Text(hud, "RunDistance");
        // The coin icons sit at x -2 and .5 on the icon row, and each gets its own tag.
        Icon(hud, "CoinIcon", -2).tag = "CanvasCoinIcon"; Text(hud, "CoinsText");
        Icon(hud, "CoinPunkIcon", .5f).tag = "CanvasCoinPunkIcon"; Text(hud, "CoinsPunkText");
        Transform msgs = Ui("UIMessages", hud).transform;
        // The three message icons land at x 3.1, 3.7 and 4.3 (2.5 + .6 × i).
        for (int i = 1; i <= 3; i++) Icon(msgs, "MessageIcon" + i, 2.5f + .6f * i);
        // Names ending in Icon become images whose sprite shares the name; the others become
        // texts.
        foreach (string n in new[] { "ObjectiveDistanceIcon", "RunDistanceObjective", "ObjectiveMessagesIcon", "MessagesDeliveredNumber", "PunkItemsIcon", "PunkItemsNumber" })
            if (n.EndsWith("Icon")) Image(hud, n, n); else Text(hud, n);
        Button(hud, "Button Pause", gc.OnPauseButton).GetComponent<UImage>().sprite = Sprite("PauseButton");
        Image(Button(hud, "Button Shoot", gc.Shoot).transform, "ImageButtonShoot", "TouchShoot");
        Image(hud, "ImageButtonUp", "TouchUp");
        Transform turbo = Button(hud, "Button Turbo", gc.Turbo).transform;  // its images [1] mask and [2] icon
        Image(turbo, "TurboMask", "TurboMask"); Image(turbo, "TurboImage", "turboOff");
        Transform icons = Ui("UIPowerUps", hud).transform;
        // Each power-up icon is named UIIconPowerUp plus the power-up and uses the sprite Icon
        // plus the power-up, e.g. UIIconPowerUpMissile with IconMissile.
        foreach (string n in new[] { "Missile", "CoinMagnet", "MessageMagnet" }) Image(icons, "UIIconPowerUp" + n, "Icon" + n);

        GameObject count = Ui("Panel Countdown", canvas).Inactive();
        count.Add<AudioSource>(); FillClips(count.Add<CountdownController>());
        // The panel starts inactive. Once it is enabled, Count has PlayCount events at 0, 1 and 2,
        // then Go and StartGame together at 3, and moves on to Done.
        count.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController("Countdown").State("Count", 4).State("Done", 1, true).Transition("Count", "Done")
            .Event("Count", 0, "PlayCount").Event("Count", 1, "PlayCount").Event("Count", 2, "PlayCount").Event("Count", 3, "Go").Event("Count", 3, "StartGame"));
        Transform ribbon = Image(canvas, "LevelNameRibbon", "LevelRibbon").transform;
        ribbon.gameObject.Add<UILevelName>(); Text(ribbon, "LevelNameText");
        GameObject done = Ui("ObjectiveCompleteMessage", canvas);
        done.Add<UImage>(i => { i.sprite = Sprite("Fade"); i.enabled = false; }); done.Add<UIObjectiveComplete>();
        Transform doneRibbon = Ui("Ribbon", done.transform).At(0, -492).transform;
        Image(doneRibbon, "ObjectiveIcon"); Text(doneRibbon, "ObjectiveText");
        // The characters start off-screen at x -900 and 900 and slide in to -400 and 400; Dialog
        // derives their direction from the sign of the start.
        Dialog(canvas, "UIProtagonistGroup", "Ryana", -900, -400);
        Dialog(canvas, "UIAntagonistGroup", "BaronGrimgear", 900, 400);
        // Two tutorial panels: panel 0 has a header image and help texts 02 and 01, panel 1 has
        // texts 04 and 03, and each has its own continue button.
        for (int i = 0; i < 2; i++)
        {
            Transform tut = Ui("PanelTutorialNew" + i, canvas).transform;
            if (i == 0) Image(tut, "Tutorial00Head", "Tutorial00Head");
            Loc(tut, "TutorialText1", i == 0 ? "TutorialHelp02" : "TutorialHelp04"); Loc(tut, "TutorialText2", i == 0 ? "TutorialHelp01" : "TutorialHelp03");
            Btn(tut, "Button Continue", gc.OnPressedTutorialContinue, "MenuContinue");
        }
        // The pause and game-over panels start inactive; their buttons sit on an inner panel
        // called Panel.
        Transform pause = Ui("Panel", Ui("Panel Pause", canvas).Inactive().transform).transform;
        Btn(pause, "Button CONTINUE", gc.OnContinueButton, "MenuContinue"); Btn(pause, "Button EXIT", gc.OnExitButton, "MenuExit");
        Transform over = Ui("Panel", Ui("Panel Game Over", canvas).Inactive().transform).transform;
        Btn(over, "Button RETRY", gc.OnRetryButton, "MenuRetry"); Btn(over, "Button EXIT", gc.OnExitButton, "MenuExit"); Btn(over, "Button SHOP", gc.OnShopButton, "MenuShop");
        foreach (string n in new[] { "Distance", "TotalMensajesNumber", "PlayerCoinsNumber", "PlayerCoinsPunkNumber" }) Text(over, n);

        // The death ray is a 1 × 10 sprite tagged DeathRay, placed at x -6, to the left of the
        // camera's starting x 5.
        LevelAssets.Sprited("Death Ray", "DeathRay", 1, 10).At(-6, 0).Add<DeathRayController>();
        GameObject sky = Go("Procedural Skyline", Go("Skylines").transform, "Skyline").At(0, 1);
        sky.Add<ProceduralSkyline>();
        LevelAssets.Sprited("Skyline", null, 40, 6, sky.transform);
        Transform modules = Go("Hazard Modules").transform;
        // Each template row is split on spaces: the first token names the module, and each of the
        // rest is one code letter followed by x,y.
        foreach (string row in Modules)
        {
            string[] items = row.Split(' ');
            GameObject m = Go(items[0], modules, "HazardModule").Inactive();
            m.Add<ModuleDestroyer>();
            foreach (string it in items)
            {
                // The name token drops out here, because after its first letter it holds no comma
                // and splits into one part; e.g. "c2,-3" gives code 'c', x 2 and y -3.
                string[] xy = it.Substring(1).Split(',');
                // Invariant culture keeps '.' as the decimal separator whatever the device locale.
                if (xy.Length == 2) LevelAssets.Item(m.transform, it[0], float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// Every HUD icon sits at y 4.3 on the same row and bounces through FXBouncingUI.
    /// </summary>
    static GameObject Icon(Transform parent, string name, float x)
    {
        GameObject g = Image(parent, name, name).gameObject.At(x, 4.3f);
        g.Add<FXBouncingUI>();
        return g;
    }

    static void Loc(Transform parent, string name, string id) { Text(parent, name).gameObject.Add<TPLocalizedText>(t => t.TextID = id); }
    static void Btn(Transform parent, string name, UnityAction onClick, string id) { Loc(Button(parent, name, onClick).transform, "Text", id); }

    /// <summary>
    /// Direction is minus the sign of the start x: -900 gives 1 and 900 gives -1. Mathf.Sign(0) is
    /// 1, so a start at 0 would give -1.
    /// </summary>
    static void Dialog(Transform canvas, string name, string face, float x, float finalX)
    {
        GameObject g = Ui(name, canvas).At(x, 0);
        UIDlgCharacter d = g.Add<UIDlgCharacter>(c => { c.FinalX = finalX; c.Direction = -Mathf.Sign(x); });
        Image(g.transform, "UICharacter", face);
        Transform bubble = Image(g.transform, "DlgBubble", "DlgBubble").transform;
        Text(bubble, "DlgText").gameObject.Add<TPLocalizedText>();
        Btn(bubble, "DlgContinueButton", d.OnPressedContinue, "MenuContinue");
    }
}

/// <summary>
/// Builds the level prefabs and registers them with Resources; its tables are indexed by HazardType
/// from Wall (0) to Balloon (8).
/// </summary>
public static class LevelAssets
{
    public const int PlayerLayer = 8, ShotLayer = 9;
    /// <summary>
    /// Collision tag per hazard: walls get Wall, gears get Gear, and the light, the eyes and the
    /// balloon get Enemy.
    /// </summary>
    static readonly string[] Tags = { "Wall", "Wall", "Gear", "Gear", "Gear", "Enemy", "Enemy", "Enemy", "Enemy" };
    /// <summary>
    /// Sprite and collider size per hazard; for round hazards the width also sets the radius, e.g.
    /// GearBig 2.4 gives 1.2.
    /// </summary>
    static readonly float[] Width = { 1, .6f, 1, 1.6f, 2.4f, 1, 1, 1.8f, 1.2f }, Height = { 2, 2.5f, 1, 1.6f, 2.4f, 1, 1, 1.8f, 1.6f };
    /// <summary>
    /// Animator controllers built on first use and then shared by every hazard of that kind.
    /// </summary>
    static RuntimeAnimatorController s_hazard, s_light, s_arc;

    public static void Register()
    {
        Physics2D.IgnoreLayerCollision(PlayerLayer, ShotLayer);  // project settings: own shots never touch the player nor each other
        Physics2D.IgnoreLayerCollision(ShotLayer, ShotLayer);
        Resources.Register("PlayerModels/PlayerSkinGeneric", Engine.BuildAsset(Player));
        string[] fx = { "UI/MonedaUIFX", "UI/MonedaPunkUIFX", "UI/MessageUIFX" };
        for (int i = 0; i < 3; i++)
            Resources.Register(fx[i], Engine.BuildAsset(() => Sprited(fx[i].Substring(3), "FX", .5f, .5f).Add<UIFeedbackFX>(f => { f.tipoObjeto = (UIFeedbackFX.UIFeedbackList)i; f.fSpeed = 150; }).gameObject));
        foreach (string n in new[] { "UI/brilloCogeMoneda", "UI/brilloCogeMonedaPunk", "Explosions/explosion0" })
            Resources.Register(n, Engine.BuildAsset(() => Sprited(n.Substring(n.IndexOf('/') + 1), "FX", 1, 1)));
        foreach (string p in new[] { "VidaLv1:LesserLife", "VidaLv2:GreaterLife", "MagnetCoinModel:CoinMagnet", "MagnetMessages:MessageMagnet", "Missile:Missile" })
            Resources.Register("PowerupsModels/PowerUp" + p.Split(':')[0], Engine.BuildAsset(() => Pickup(null, "PowerUp_" + p.Split(':')[1], "PowerUp", 0, 0, .8f)));
        for (int i = 1; i <= 5; i++) Resources.Register("SteamPunkItemsTextures/SteamPunkItem0" + i, Sprite("SteamPunkItem0" + i));
        // Each of these sprites is named after the last path segment, e.g. turboOn or
        // RetosDistanciaIcon.
        foreach (string n in new[] { "TurboTextures/turboOn", "TurboTextures/turboOff", "TurboTextures/turboReady", "UI/ObjectiveIcons/RetosDistanciaIcon",
                                     "UI/ObjectiveIcons/RetosMensajesIcon", "UI/ObjectiveIcons/RetosTrofeosIcon" })
            Resources.Register(n, Sprite(n.Substring(n.LastIndexOf('/') + 1)));
    }

    public static GameObject Sprited(string name, string tag, float w, float h, Transform parent = null)
    {
        GameObject g = Go(name, parent, tag);
        g.Add<SpriteRenderer>(r => r.sprite = Sprite(name, w, h));
        return g;
    }

    static GameObject Player()
    {
        GameObject p = Go("PlayerSkinGeneric", null, "Player");
        // Layer 8 is PlayerLayer, which Register sets to ignore ShotLayer.
        p.layer = PlayerLayer;
        Transform shootPosition = Go("ShootPosition", p.transform).At(.8f, 0).transform;
        p.Add<Rigidbody2D>(r => r.isKinematic = true);  // PlayerController frees it when the game starts
        p.Add<BoxCollider2D>(c => { c.size = new Vector2(1.2f, 1); c.enabled = false; });  // and enables this
        p.Add<AudioSource>(); p.Add<TrailRenderer>();
        p.Add<PlayerController>(c =>
        {
            // The limits y 3 and -3 are the two lanes that the module templates place items on.
            c.limitTopY = 3; c.limitBottomY = -3; c.power = c.initialPower = 15; c.finalPower = 22; c.fireRate = .3f;
            c.turboFactor = 1.5f; c.turboDuration = 3; c.kNCoinsToEnableTurbo = 20;
            c.ShootPosition = shootPosition; c.BulletPrefab = Shot("Bullet", .2f); c.MissilePrefab = Shot("Missile", .5f);
        });
        GameObject skeleton = Go("Skeleton", p.transform);
        // Death leads to GameOver, which carries PlayerAnimationController and then moves on to
        // Dead; Damaged goes back to Ride with no trigger named.
        skeleton.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController("Player")
            .State("Idle", 1, true).State("Ride", 1, true).State("Up", 1, true).State("Damaged", .3f).State("GameOver", 1).State("Dead", 1, true)
            .Transition(null, "GameOver", "Death").Transition("Idle", "Ride", "Fall").Transition("Idle", "Up", "Up").Transition("Ride", "Up", "Up")
            .Transition("Up", "Ride", "Up", false).Transition("Ride", "Damaged", "Damaged").Transition("Up", "Damaged", "Damaged")
            .Transition("Damaged", "Ride").Transition("GameOver", "Dead").Behaviour<PlayerAnimationController>("GameOver"));
        skeleton.Add<SkeletonAnimator>(s => s.skeletonDataAsset = new SkeletonDataAsset { name = "RyanaSkeletonData", atlasAssets = new AtlasAsset[3] });
        return p;
    }

    /// <summary>The player's bullet or missile: a light body that PlayerController pushes to the right.</summary>
    static GameObject Shot(string name, float mass) => Engine.BuildAsset(() =>
    {
        // Bullet and missile share the .4 × .3 sprite and box and differ only in mass, .2 against
        // .5.
        GameObject b = Sprited(name, "Bullet", .4f, .3f);
        b.layer = ShotLayer;
        // Zero gravity keeps the shot on a straight line once it is pushed.
        b.Add<Rigidbody2D>(r => { r.gravityScale = 0; r.mass = mass; });
        b.Add<BoxCollider2D>(c => c.size = new Vector2(.4f, .3f));
        b.Add<SelfDestruction>();
        if (name == "Missile")
        {
            b.Add<MisilBehaviourScript>();
            b.AddComponent(typeof(MisilBehaviourScript).Assembly.GetType("PowerUpMissile"));  // not public
            GameObject smoke = Go("Smoke", b.transform);
            smoke.Add<MeshRenderer>(); smoke.Add<MeshRendererSprite>();
        }
        return b;
    });

    /// <summary>A shooter's bullet: a hazard that flies left (the player's collision reads its damage).</summary>
    static GameObject EnemyShot(HazardType type) => Engine.BuildAsset(() =>
    {
        GameObject b = Sprited(type.ToString(), "EnemyBullet", .4f, .4f);
        b.Add<Rigidbody2D>(r => r.gravityScale = 0);
        b.Add<BoxCollider2D>(c => c.size = new Vector2(.4f, .4f));
        b.Add<HazardController>(c => { c.hazardType = type; c.hasDeathAnimation = c.hasDamageAnimation = true; });
        b.Add<Animator>(a => a.runtimeAnimatorController = s_hazard ??= HazardAnim("Hazard", "Idle"));
        b.Add<SelfDestruction>();
        return b;
    });

    /// <summary>A trigger that the player picks up (PlayerController reads its BoxCollider2D).</summary>
    public static GameObject Pickup(Transform parent, string name, string tag, float x, float y, float size = .6f)
    {
        // The collider is a trigger box the same size as the square sprite; coins use the default
        // .6.
        GameObject g = Sprited(name, tag, size, size, parent).At(x, y);
        g.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(size, size); });
        return g;
    }

    /// <summary>One piece of a module template, by its code in LevelScene.Modules.</summary>
    public static void Item(Transform module, char code, float x, float y)
    {
        // The code's index in cpmusb picks name, tag and size: c and p (0, 1) are .6; m, u and s
        // are .8; and b (5) is the 1.5 mailbox named Buzon with the tag Delivery.
        int k = "cpmusb".IndexOf(code);
        if (k >= 0)
        {
            GameObject g = Pickup(module, new[] { "Coin", "CoinPunk", "Mensaje", "Powerup", "SteamPunkItem", "Buzon" }[k],
                new[] { "Coin", "CoinPunk", "Message", "PowerUp", "SteamPunkItem", "Delivery" }[k], x, y, k < 2 ? .6f : k < 5 ? .8f : 1.5f);
            // Only the mailbox gets an animator: Idle switches once to Delivered on the Delivered
            // parameter, with no way back.
            if (code == 'b') g.Add<Animator>(a => a.runtimeAnimatorController = new RuntimeAnimatorController("Buzon").State("Idle", 1, true).State("Delivered", 1, true).Transition("Idle", "Delivered", "Delivered"));
            return;
        }
        // Hazard codes follow HazardType order, so the index is the enum value: W 0, E 1, g 2, G
        // 3, B 4, L 5, y 6, Y 7, O 8.
        int t = "WEgGBLyYO".IndexOf(code);
        GameObject h = Sprited(((HazardType)t).ToString(), Tags[t], Width[t], Height[t], module).At(x, y);
        // Gears and eyes get circle colliders of half their width, e.g. GearMedium 1.6 gives
        // radius .8; the rest get a box of their full size.
        if (t == 2 || t == 3 || t == 4 || t == 6 || t == 7) h.Add<CircleCollider2D>(c => c.radius = Width[t] / 2);
        else h.Add<BoxCollider2D>(c => c.size = new Vector2(Width[t], Height[t]));
        // EyeBig (7) and Balloon (8) shoot: their controller gets a shoot point 1.6 to the left,
        // the matching bullet prefab, fire rate 2.5 and speed 200. Every other hazard gets a plain
        // HazardController.
        HazardController hc = t < 7 ? h.Add<HazardController>() : h.Add<ShooterHazardController>(s =>
        {
            s.ShootPosition = Go("ShootPosition", h.transform).At(-1.6f, 0).transform;
            s.BulletPrefab = EnemyShot(t == 7 ? HazardType.EyeBullet : HazardType.BalloonBullet);
            s.fireRate = 2.5f; s.bulletSpeed = 200;
        });
        hc.hazardType = (HazardType)t;
        hc.hasDeathAnimation = hc.hasDamageAnimation = true;  // its animator has the Death and Damaged states
        // Only GearBig and EyeBig have a second damage animation.
        hc.hasDamage2Animation = t == 4 || t == 7;
        // The electric light's animator is on its first child (HazardController reads GetChild(0)); IDLE = lit
        (t == 5 ? Go("Light", h.transform) : h).Add<Animator>(a => a.runtimeAnimatorController = t == 5 ? s_light ??= HazardAnim("ElectricLight", "IDLE", "OFF")
            : t == 1 ? s_arc ??= HazardAnim("ElectricWall", "Arc", "Off").Event("Arc", .1f, "ElectricArcOn").Event("Off", 0, "ElectricArcOff")
            : s_hazard ??= HazardAnim("Hazard", "Idle"));
        // Gears turn at 120 divided by one less than their index: small 120, medium 60, big 40.
        if (t >= 2 && t <= 4) h.Add<HazardRotator>(r => r.speed = 120 / (t - 1));
        // The small eye moves at speed .02 and pulses its scale between .8 and 1 with scale speed
        // .3.
        if (t == 6) { hc.speed = .02f; h.Add<HazardSizer>(s => { s.scale = s.minScale = .8f; s.maxScale = 1; s.scaleSpeed = .3f; }); }
    }

    /// <summary>A hazard's states: its idle cycle, Damaged/Damaged_2/Shoot and back, Death then "Base Layer.Destroy".</summary>
    static RuntimeAnimatorController HazardAnim(string name, params string[] cycle)
    {
        // Cycle states are added first, flagged true only for a one-state cycle; with two or more,
        // each hands over to the next with no trigger named.
        var c = new RuntimeAnimatorController(name);
        foreach (string s in cycle) c.State(s, 1.5f, cycle.Length == 1);
        c.State("Damaged", .3f).State("Damaged_2", .3f).State("Shoot", .5f).State("Death", .5f).State("Destroy", 1, true).Transition(null, "Death", "Death");
        for (int i = 0; i < cycle.Length; i++)
        {
            // Every cycle state can jump to Damaged, Damaged_2 or Shoot on the trigger of the same
            // name.
            foreach (string trigger in new[] { "Damaged", "Damaged_2", "Shoot" }) c.Transition(cycle[i], trigger, trigger);
            // The modulo wraps the last state to the first, so for Arc and Off the transitions are
            // Arc to Off and Off to Arc.
            if (cycle.Length > 1) c.Transition(cycle[i], cycle[(i + 1) % cycle.Length]);
        }
        // Damaged, Damaged_2 and Shoot return to the first cycle state, e.g. IDLE for the light,
        // and Death moves on to Destroy.
        return c.Transition("Damaged", cycle[0]).Transition("Damaged_2", cycle[0]).Transition("Shoot", cycle[0]).Transition("Death", "Destroy");
    }
}
