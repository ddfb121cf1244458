/*
 * Builds every scene and prefab the session uses straight from components, so the game scripts
 * find the names, tags and references they look up. Setup registers one builder per scene name
 * with Host and hands over Prefabs. The scene builders fetch those prefabs by name through
 * Host.FindPrefab, so the prefabs have to exist before a map loads. Obj and Ui create objects, and
 * Labels fills Text fields by reflection. Some counts line up across builders: twelve weapon
 * sprites, twelve in-hand weapons and twelve pickup models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity plays: the scenes ("NewGuiTest" menu, "LoadingScene", the map "test")
/// and the prefabs that PhotonNetwork.Instantiate names, built from the project's own components
/// as the scene files would hold them.
/// </summary>
public static class World
{
    /// <summary>
    /// Clears Host state, the Photon server and all PlayerPrefs, so each run starts as a first-time
    /// player with nothing saved; Program depends on this when the first Play opens profile setup.
    /// </summary>
    public static void Setup()
    {
        Host.Reset();
        PhotonServer.Reset();
        PlayerPrefs.DeleteAll();
        Host.RegisterScene("NewGuiTest", Menu);
        Host.RegisterScene("LoadingScene", Loading);
        Host.RegisterScene("test", Map);
        Host.RegisterScene("test_2", Map); // the other two maps' scenes (RoomsCommonProperties)
        Host.RegisterScene("test_3", Map);
        // Map reads the Dropship, Player and zombie prefabs through Host.FindPrefab, so these must
        // be built before the map scene loads.
        Host.Build(Prefabs);
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        // The types are attached when the object is created, so a RectTransform passed here is in
        // place before any later AddComponent.
        var go = new GameObject(name, types);
        // Passing false keeps the local position, rotation and scale, so a new child sits at its
        // parent's origin; an object without a parent stays at the scene root at the world origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component =>
        Obj(name, parent, typeof(RectTransform)).AddComponent<T>();

    /// <summary>Fills every Text field of a script with a Text of its own.</summary>
    static void Labels(MonoBehaviour script, Transform parent)
    {
        // Type.GetFields returns public fields only, so a Text field that is not public stays
        // unset. Each new Text is named after its field and placed under parent.
        foreach (var f in script.GetType().GetFields())
            if (f.FieldType == typeof(Text)) f.SetValue(script, Ui<Text>(f.Name, parent));
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        // Names count from 0, e.g. Sprites("Map", 3) gives Map 0, Map 1 and Map 2.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = prefix + " " + i };
        return sprites;
    }

    // ---------------------------------------------------------------- menu
    public static void Menu()
    {
        // The title camera is a child of a rig whose RotatorScript gets the up axis. The camera
        // sits 3 units above the rig and is tagged MainCamera.
        var rig = Obj("TitleRig");
        rig.AddComponent<RotatorScript>().RotAxis = Vector3.up;
        var cam = Obj("TitleCamera", rig.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.localPosition = new Vector3(0, 3, 0);
        var mover = cam.AddComponent<TitleCamMover>();
        mover.MoveSpeed = 2f;
        mover.profileCamPos = new Vector3(1, 0.5f, -2);
        mover.profileCamRot = 90f;

        // The inner Obj call runs first, so Canvas exists as a root with a RectTransform before
        // Menu is created under it.
        var menu = Obj("Menu", Obj("Canvas", null, typeof(RectTransform)).transform, typeof(RectTransform));
        var manager = menu.AddComponent<MainMenuManager>();
        // Each public UI_InterfacePage field gets a page of the same name, and Program.OpenPages
        // later reads these fields back.
        foreach (var f in typeof(MainMenuManager).GetFields())
            if (f.FieldType == typeof(UI_InterfacePage)) f.SetValue(manager, Page(f.Name, menu.transform));
        // Index 1 is the page's button, since Page lists the title first and the button second.
        var play = manager.StartMenuPage.pageUiElements[1].element;
        mover.TitleButtons = new[] { play.GetComponent<Button>() };
        play.AddComponent<ButtonClickSounds>().audioClip = new AudioClip { name = "click" };
        Ui<FirstTouchButton>("FirstTouch", menu.transform);

        var preview = Ui<MapPreviewHolder>("MapPreview", menu.transform);
        preview.MapImage = Ui<Image>("MapImage", preview.transform);
        preview.AllMapsSprites = Sprites("Map", RoomsCommonProperties.GetMapsLength());
        preview.AlphaEffectedImages = new[] { preview.MapImage };
        preview.MyTransparent = new Color(1, 1, 1, 0);
        var create = menu.AddComponent<CreateRoomManager>();
        create.serverNameInputField = Ui<InputField>("ServerName", menu.transform);
        create.mapName = Ui<Text>("MapName", menu.transform);
        create.gameType = Ui<Text>("GameType", menu.transform);
        create.visible = Ui<Toggle>("Private", menu.transform);
        create.visible.isOn = false;
        create.mapPreviewHolder = preview;

        // ProfileManager._StartSet shows this preview, and with PlayerPrefs cleared by Setup it
        // asks for character 0 and skin 0.
        menu.AddComponent<ProfileManager>().CharacterPreview = Character(menu.transform);
        var pledges = menu.AddComponent<PledgeMenuHandler>();
        pledges.AllPledgesHeading = new[] { "Supporter", "Champion" };
        pledges.AllPledges = new[] { "Helps the servers run.", "Names you in the hall of fame." };
        Labels(pledges, menu.transform);
        Labels(menu.AddComponent<MatchStatsCommonScript>(), menu.transform);
        var profile = menu.AddComponent<ProfileUIInfoManager>();
        Labels(profile, menu.transform);
        profile.ExperienceBar = Ui<Image>("ExperienceBar", menu.transform);
        // Program does not go on from the menu until HallOfFame.HallOfFameText contains the served
        // hall-of-fame text.
        var fame = Ui<HallOfFame>("HallOfFameList", menu.transform);
        fame.transform.localPosition = new Vector3(0, -300, 0);
        fame.FameText = Ui<Text>("FameText", fame.transform);

        // BetaVersion is the same text Program serves as beta-version.txt. Program looks up the
        // Blocker child by name to report the version blocker. Panel is created first, so it is
        // the first child and Blocker the second.
        var beta = Obj("BetaChecker").AddComponent<BetaChecker>();
        Obj("Panel", beta.transform);
        beta.BetaVersion = "0.9";
        beta.Blocker = Obj("Blocker", beta.transform);
    }

    /// <summary>
    /// Every page gets exactly two elements, a title at priority 0 and a button at priority 1. Each
    /// has an Animator, because OpenPages reads TurnedOn from the Animator of every element.
    /// </summary>
    static UI_InterfacePage Page(string name, Transform parent)
    {
        var page = Ui<UI_InterfacePage>(name, parent);
        page.GuiTime = 0.05f;
        var button = Obj(name + "Button", page.transform, typeof(RectTransform));
        button.AddComponent<Animator>();
        button.AddComponent<Button>();
        var title = Obj(name + "Title", page.transform, typeof(RectTransform));
        title.AddComponent<Animator>();
        page.pageUiElements = new[] { new PageUiElement { element = title, priority = 0 }, new PageUiElement { element = button, priority = 1 } };
        return page;
    }

    /// <summary>A character with the 16 characters' skins and its 14 meshes as its first children.</summary>
    public static SimpleCitizenCharacter Character(Transform parent)
    {
        // The meshes are created before any caller adds its own children, which is why they come
        // first. The root carries the Animator that CharacterController_ sets Speed_f on.
        var go = Obj("Character", parent);
        go.AddComponent<Animator>();
        var common = go.AddComponent<SimpleCitezenCommonScript>();
        // Each character gets one SimpleCharacterProps with three skin materials, e.g. character
        // 2's skins are named Citizen 2 skin 0 to Citizen 2 skin 2.
        common.simpleCitizens = new SimpleCharacterProps[SimpleCitezenCommonScript.GetTotalNoOfCharacters()];
        for (int i = 0; i < common.simpleCitizens.Length; i++)
        {
            var skins = new Material[3];
            for (int k = 0; k < 3; k++) skins[k] = new Material { name = "Citizen " + i + " skin " + k };
            common.simpleCitizens[i] = new SimpleCharacterProps { Name = "Citizen " + i, Skins = skins };
        }
        var character = go.AddComponent<SimpleCitizenCharacter>();
        character.baseMesh = go.AddComponent<SkinnedMeshRenderer>();
        for (int i = 0; i < SimpleCitezenCommonScript.GetTotalNoOfMeshes(); i++)
            Obj("Mesh " + i, go.transform).AddComponent<SkinnedMeshRenderer>();
        return character;
    }

    // ---------------------------------------------------------------- loading
    public static void Loading()
    {
        // Only the loading dialogue starts active. The error dialogue, its text and the Back
        // button under it start inactive through their parent. Program reads StatusText one frame
        // after creating the room.
        var canvas = Obj("LoadingCanvas", null, typeof(RectTransform));
        var loading = canvas.AddComponent<LoadingSceneManager>();
        loading.LoadingDialogue = Obj("LoadingDialogue", canvas.transform, typeof(RectTransform));
        loading.StatusText = Ui<Text>("StatusText", loading.LoadingDialogue.transform);
        loading.ErrorDialogue = Obj("ErrorDialogue", canvas.transform, typeof(RectTransform));
        loading.ErrorDialogue.SetActive(false);
        loading.ErrorText = Ui<Text>("ErrorText", loading.ErrorDialogue.transform);
        loading.BackButton = Obj("BackButton", loading.ErrorDialogue.transform, typeof(RectTransform));
        loading.BackButton.AddComponent<Animator>();
        loading.BackButton.AddComponent<Button>();
    }

    // ---------------------------------------------------------------- map
    public const float PlanetRadius = 5f;

    public static void Map()
    {
        // The planet stays at the world origin, the point Program measures the player's distance
        // from.
        var planet = Obj("Planet");
        planet.tag = "Planet";
        planet.AddComponent<SphereCollider>().radius = PlanetRadius;
        planet.AddComponent<FauxGravityAttractor>();
        // Red spawns sit on top of the planet, spread along z, and blue spawns on the bottom,
        // spread along x.
        SpawnHolder("T_Red_Spawns", Vector3.up, Vector3.forward);
        SpawnHolder("T_Blue_Spawns", -Vector3.up, Vector3.right);

        var canvas = Obj("HudCanvas", null, typeof(RectTransform)).transform;
        // Program finds WeaponUiHandler through this tag to read the clip and ammo labels.
        var hud = Obj("WeaponUI", canvas, typeof(RectTransform));
        hud.tag = "WeaponUI";
        Ui<Image>("WeaponSprite", hud.transform);
        hud.AddComponent<WeaponImage>().weaponSprites = Sprites("Weapon", 12);
        var ui = hud.AddComponent<WeaponUiHandler>();
        // Labels creates primaryWeaponClip, primaryWeaponAmmos and the HUD's other public Text
        // fields.
        Labels(ui, hud.transform);
        ui.ReloadUiButton = Ui<Image>("ReloadButton", hud.transform);
        ui.PickupWeaponButton = Ui<Image>("PickupButton", hud.transform);
        ui.PickupButtonWeaponImage = Ui<Image>("PickupButtonWeapon", hud.transform);
        ui.pickupWeaponImage = Ui<Image>("PickupWeaponImage", hud.transform);
        ui.PickWeaponButtonAnimator = Obj("PickAnimator", hud.transform);
        var sounds = hud.AddComponent<GUI_SoundManager_Ingame>();
        sounds.audioClip_Click = new AudioClip { name = "click" };
        sounds.audioClip_ClickReload = new AudioClip { name = "reload click" };

        var messages = Ui<OnScreenMessageManager>("Messages", canvas);
        messages.MessageText = Ui<Text>("MessageText", messages.transform);
        var blink = Ui<Animator>("Notification", canvas).gameObject;
        blink.AddComponent<BlinkNotification>();
        Ui<Text>("NotificationText", blink.transform);

        var board = Ui<UI_Fader>("Scoreboard", canvas).gameObject;
        board.GetComponent<UI_Fader>().startAsHidden = true;
        var scoreboard = board.AddComponent<DeathmatchScoreboard>();
        scoreboard.MainPanel = Obj("MainPanel", board.transform, typeof(RectTransform));
        Labels(scoreboard, scoreboard.MainPanel.transform);
        // This runs after Labels so that the new Texts are included. The true argument also covers
        // inactive ones, so every Text under the board gets a UI_ColorManager with a white
        // FinalColor.
        foreach (var text in board.GetComponentsInChildren<Text>(true))
            text.gameObject.AddComponent<UI_ColorManager>().FinalColor = Color.white;
        var voting = Ui<VotingManager>("Voting", canvas);
        Labels(voting, voting.transform);

        // CharacterController_ looks this up with FindObjectOfType in its Start and passes it
        // speed and aim every frame, so the camera must exist before the player spawns.
        var camera = Obj("PlayerCamera").AddComponent<CameraController>();
        camera.NearestPosition = new Vector3(0, 6, -3);
        camera.FarthestPosition = new Vector3(0, 9, -5);
        camera.camScopeClose = new Vector3(0, 0, 0);
        camera.camScopeFar = new Vector3(0, 4, -2);
        camera.cameraFocusLense = Obj("FocusLense", camera.transform).transform;
        camera.cameraMovementLense = Obj("MovementLense", camera.cameraFocusLense).transform;
        camera.cameraScopeLense = Obj("ScopeLense", camera.cameraMovementLense).transform;
        camera.ScopeText = Ui<Text>("ScopeText", canvas);

        // Last, as its Awake (Pun_AutoTeamSelect) spawns this player's dropship.
        var prototype = Obj("NetworkPrototype");
        // Program finds this object by its NetworkPrototype tag to read
        // Pun_AutoTeamSelect.MyTeamId.
        prototype.tag = "NetworkPrototype";
        prototype.AddComponent<SpawnPoints>();
        prototype.AddComponent<GameModeHandler>();
        var waves = prototype.AddComponent<ZombieWaveManager>();
        // These prefab references are set before Pun_AutoTeamSelect is added, and they need the
        // prefabs built by Prefabs.
        waves.ZombieDropship_Prefab = Host.FindPrefab("ZombieDropship");
        waves.zombieProperties = new List<ZombieProperties> { new ZombieProperties { ZombiePrefab = Host.FindPrefab("Zombie") } };
        var ingame = prototype.AddComponent<Pun_IngamePrototype>();
        ingame.playerPrefab = Host.FindPrefab("Player").transform;
        ingame.dropshipPrefab = Host.FindPrefab("Dropship");
        prototype.AddComponent<Pun_AutoTeamSelect>();
    }

    /// <summary>
    /// Places two spawn points 0.5 above the surface, tilted by s = -0.3 and s = 0.3 along spread.
    /// For side up, spread forward and s = 0.3, the direction (0, 1, 0.3) normalises to about (0,
    /// 0.958, 0.287) and scales by 5.5 to about (0, 5.27, 1.58). FromToRotation then turns each
    /// point's up away from the planet centre.
    /// </summary>
    static void SpawnHolder(string tag, Vector3 side, Vector3 spread)
    {
        var holder = Obj(tag);
        holder.tag = tag;
        foreach (float s in new[] { -0.3f, 0.3f })
        {
            Vector3 up = (side + spread * s).normalized;
            var point = Obj(tag + " point", holder.transform);
            point.transform.position = up * (PlanetRadius + 0.5f);
            point.transform.rotation = Quaternion.FromToRotation(Vector3.up, up);
        }
    }

    // ---------------------------------------------------------------- prefabs
    static GameObject Prefab(string name, params Type[] types)
    {
        // Each prefab made here gets a PhotonView first and then the listed types in order.
        // Explosion, FakeExplosion and SkyChildren skip this helper, so they have none.
        var go = Obj(name, null, typeof(PhotonView));
        foreach (Type t in types) go.AddComponent(t);
        return Host.MakePrefab(go);
    }

    static SphereCollider Trigger(GameObject go, float radius)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = true;
        return c;
    }

    public static void Prefabs()
    {
        // One Explosion prefab is shared by the RPG, the mine, the sky grenade and its children.
        // FakeExplosion goes to the player's ExplosionManager.
        var explosion = Host.MakePrefab(Obj("Explosion"));
        explosion.AddComponent<ExplosionCommonProperties>();
        explosion.AddComponent<FakeExploder>();
        var fake = Host.MakePrefab(Obj("FakeExplosion"));
        fake.AddComponent<FakeExploder>();

        var ship = Prefab("Dropship");
        var dropship = ship.AddComponent<SpawnDropship>();
        var hull = Obj("Hull", ship.transform);
        dropship.spaceshipMeshRenderer = hull.AddComponent<MeshRenderer>();
        dropship.polePs = Obj("Pole", ship.transform).AddComponent<ParticleSystem>();
        dropship.AllColors = new[] { Color.green, Color.yellow };
        dropship.TeamRedColor = Color.red;
        dropship.TeamBlueColor = Color.blue;

        Prefab("ZombieDropship", typeof(ZombieDropShip));
        Prefab("Zombie", typeof(ZombieCommonScript));

        // The sniper shot is a rotator with a positioner child. Its trail, one level deeper,
        // carries a 0.2 trigger and a reference back to the rotator.
        var sniper = Prefab("SniperRotator").AddComponent<SniperRotator>();
        sniper.RotateSpeed = 180f;
        sniper.destroyTime = 2f;
        sniper.ActivateTime = 0.05f;
        sniper.positioner = Obj("Positioner", sniper.transform).transform;
        var trail = Obj("Trail", sniper.positioner).AddComponent<SnipFader>();
        trail.sniperRotator = sniper;
        trail.MyClear = new Color(1, 1, 1, 0);
        Trigger(trail.gameObject, 0.2f);
        sniper.MainTrailRenderer = trail.transform;

        var rpg = Prefab("RpgRotator").AddComponent<RpgRotator>();
        rpg.RotateSpeed = 60f;
        rpg.RotateAcceleration = 5f;
        rpg.MaxSpeed = 200f;
        rpg.ActivateTime = 0.1f;
        rpg.ExplosionPrefab = explosion;
        rpg.positioner = Obj("Positioner", rpg.transform).transform;
        rpg.positioner.gameObject.AddComponent<RpgBullet>().GetComponent<Rigidbody>().isKinematic = true;
        Trigger(rpg.positioner.gameObject, 0.2f);
        rpg.MainTrailRenderer = Obj("Trail", rpg.positioner).transform;
        rpg.MainTrailRenderer.gameObject.SetActive(false);

        // Moving bodies here and below turn Rigidbody gravity off and add a GravityAttractor
        // instead, as the Player does with FauxGravityBody.
        var mine = Prefab("Mine", typeof(Rigidbody), typeof(GravityAttractor)).AddComponent<LaunchedMine>();
        mine.GetComponent<Rigidbody>().useGravity = false;
        mine.GetComponent<Rigidbody>().drag = 1f; // a throw is near orbital speed on this small planet
        mine.finalSize = 1f;
        mine.ExplosionPrefab = explosion;
        mine.MainMesh = Obj("Mesh", mine.transform).transform;
        mine.MainMesh.localScale = Vector3.one * 0.2f;
        mine.lightss = new[] { Obj("Light", mine.transform).AddComponent<Light>() };
        mine.Glow = Obj("Glow", mine.transform);
        mine.Glow.SetActive(false);
        Trigger(mine.gameObject, 0.3f);
        mine.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.15f, 0.6f); // solid, so it lands

        var vortex = Prefab("VortexRotator").AddComponent<VortexRotator>();
        vortex.RotateSpeed = 40f;
        vortex.positioner = Obj("Positioner", vortex.transform).transform;
        vortex.positioner.gameObject.AddComponent<AntiExplosiveVortex>();

        var holder = Host.MakePrefab(Obj("SkyChildren"));
        // Each of the four children is pitched 30 degrees and yawed 0, 90, 180 or 270 degrees, so
        // there is one toward each side.
        for (int i = 0; i < 4; i++)
        {
            var child = Obj("Child " + i, holder.transform);
            child.transform.localRotation = Quaternion.Euler(30, 90 * i, 0);
            child.AddComponent<Rigidbody>().useGravity = false;
            child.AddComponent<GravityAttractor>();
            child.AddComponent<SkyblasterChild>().ExplosionPrefab = explosion;
            Trigger(child, 0.2f);
        }
        var grenade = Prefab("SkyGrenade", typeof(Rigidbody), typeof(GravityAttractor)).AddComponent<SkyBlasterGrenade>();
        grenade.GetComponent<Rigidbody>().useGravity = false;
        grenade.ChildHolderPrefab = holder;
        grenade.ExplosionPrefab = explosion;
        Trigger(grenade.gameObject, 0.2f);

        // The pickup's 0.2 sphere collider is solid, not a trigger. It gets twelve model children,
        // as many as the in-hand weapons, and ItemPickup gets three.
        var pickup = Prefab("WeaponPickup", typeof(Rigidbody), typeof(Pun_PickupPositionSynchroniser), typeof(Pun_PickupWeaponDataSyncer));
        pickup.GetComponent<Rigidbody>().useGravity = false;
        pickup.AddComponent<SphereCollider>().radius = 0.2f;
        pickup.AddComponent<GravityAttractor>().optimised = true;
        pickup.AddComponent<PickupWeaponProperties>();
        for (int i = 0; i < 12; i++) Obj("Model " + i, pickup.transform);
        var item = Prefab("ItemPickup", typeof(Rigidbody), typeof(PickupItemCommonProperties));
        item.GetComponent<Rigidbody>().useGravity = false;
        for (int i = 0; i < 3; i++) Obj("Item " + i, item.transform);

        // Player is built last because its WeaponAssets look up the projectile prefabs made above
        // by name.
        Player(fake);
    }

    static void Player(GameObject fakeExplosion)
    {
        // The player is tagged Player, with Rigidbody gravity off; FauxGravityBody, added below,
        // pairs with the planet's FauxGravityAttractor.
        var player = Prefab("Player", typeof(Rigidbody));
        player.tag = "Player";
        player.GetComponent<Rigidbody>().useGravity = false;
        var body = player.AddComponent<CapsuleCollider>();
        // With radius 0.3, height 1.8 and centre 0.9, the capsule's bottom is at 0.9 - 0.9 = 0, so
        // the pivot is at the feet.
        body.radius = 0.3f;
        body.height = 1.8f;
        body.center = new Vector3(0, 0.9f, 0);
        // The character becomes the player's first child. CharacterController_ fetches it with
        // GetChild(0) to turn it toward the aim and to drive its Animator.
        var inner = Character(player.transform);
        inner.gameObject.name = "InnerCharacter";
        player.AddComponent<FauxGravityBody>();
        player.AddComponent<AudioSource>();
        player.AddComponent<CharacterController_>();
        var inventory = player.AddComponent<WeaponInventory>();
        // The player starts with weapons 1 and 7, each with a full clip and full ammo from
        // WeaponCommonProperties; Program prints the primary one's numbers after spawning.
        inventory.carryWeapons = new[]
        {
            new CarryWeapon { weaponIndex = 1, currentAmmo = WeaponCommonProperties.getAmmoSize(1), currentClip = WeaponCommonProperties.getClipSize(1) },
            new CarryWeapon { weaponIndex = 7, currentAmmo = WeaponCommonProperties.getAmmoSize(7), currentClip = WeaponCommonProperties.getClipSize(7) },
        };
        // After the 14 meshes, so the weapons turn with the aim.
        var hand = Obj("Hand", inner.transform).transform;
        // The hand sits 0.3 to the right of and 1 above the character's pivot. The weapons,
        // muzzle, line of sight and RPG missile reference all hang under it.
        hand.localPosition = new Vector3(0.3f, 1f, 0);
        var shooter = player.AddComponent<WeaponShooter>();
        shooter.WeaponAngleReference = hand;
        shooter.WeaponsLos = new[] { Obj("LineOfSight", hand) };
        shooter.weaponAssets = new WeaponAssets
        {
            RpgMissileReference = Obj("RpgMissile", hand),
            Muzzle = Obj("Muzzle", hand),
            sniperRotatorPrefab = Host.FindPrefab("SniperRotator"),
            RpgRotatorPrefab = Host.FindPrefab("RpgRotator"),
            MinePrefab = Host.FindPrefab("Mine"),
            AntiExplosiveRotatorPrefab = Host.FindPrefab("VortexRotator"),
            SkyBlasterGrenade = Host.FindPrefab("SkyGrenade"),
        };
        shooter.weaponAssets.Muzzle.SetActive(false);
        var inHand = player.AddComponent<InHandWeapon>();
        // There is one entry per weapon index from 0 to 11, and each weapon starts inactive.
        // Indices 0 to 6 use animation 1 and get a ParticleSystem on the barrel, while indices 7
        // to 11 use animation 2 and have none.
        inHand.weaponAndAnim = new WeaponAndAnim[12];
        for (int i = 0; i < 12; i++)
        {
            var weapon = Obj("Weapon " + i, hand);
            weapon.SetActive(false);
            var barrel = Obj("Barrel", weapon.transform);
            barrel.transform.localPosition = new Vector3(0, 0, 0.5f);
            barrel.transform.localRotation = Quaternion.Euler(0, -90, 0); // the muzzle's right along the aim
            inHand.weaponAndAnim[i] = new WeaponAndAnim
            {
                Weapon = weapon, AssociatedAnimIndex = i < 7 ? 1 : 2, WeaponBarrel = barrel,
                ShootSoundClip = new AudioClip { name = "shot " + i },
                shootingParticleSystem = i < 7 ? barrel.AddComponent<ParticleSystem>() : null,
            };
        }
        player.AddComponent<WeaponSwitcher>().inHandWeapon = inHand;
        player.AddComponent<Pun_ShootingSynchroniser>();
        player.AddComponent<Pun_AnimationSynchroniser>();
        player.AddComponent<Pun_PlayerWeaponInventory>();
        player.AddComponent<Pun_PlayerNetworkProperties>();
        player.AddComponent<Pun_HealthManager>();
        player.AddComponent<ExplosionManager>().FakeExplosive = fakeExplosion;
    }
}
