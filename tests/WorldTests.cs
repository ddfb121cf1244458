/*
 * Exercises world and interface behaviours: pickups, planet gravity, camera lenses, follower
 * scripts, the muzzle blocker, faders, notifications, button sounds, ragdoll copying, light
 * flicker and the URL button. Some tests enter a match and find scene objects. Others build bare
 * objects with World.Obj, World.Ui or Make and attach only the component under test. Host.Run and
 * Host.Step move simulated time forward. Network effects are read from PhotonServer.Outbox and
 * PhotonServer.Removed, and log output from Debug.Logs.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Creates a named object that carries a T, optionally under a parent, and returns that
    /// component.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component => World.Obj(name, parent, typeof(T)).GetComponent<T>();

    // A weapon pickup holding weapon 4, this client's or owner's.
    static GameObject Pickup(float x, float z, PhotonPlayer owner = null, int ammo = 5)
    {
        // The owner defaults to the local player. Weapon index and ammo are written before any
        // Host step, so the pickup's first frame already sees weapon 4 and the given ammo.
        var w = PhotonServer.InstantiateRemote("WeaponPickup", new Vector3(x, 0, z), Quaternion.identity, null, owner ?? PhotonNetwork.player).GetComponent<PickupWeaponProperties>();
        w.weaponIndex = 4;
        w.currentAmmo = ammo;
        return w.gameObject;
    }

    [Fact]
    public void ItemShowsChildAndExpires()
    {
        EnterMatch();
        // Creates an item at z 8 with index 2 and a rightward velocity. The index selects which
        // child is shown: of the first three children, only the third is active.
        PickupItemCommonProperties.CreateItem(Host.FindPrefab("ItemPickup"), new Vector3(0, 0, 8), Quaternion.identity, 2, Vector3.right, Vector3.up);
        var item = Find<PickupItemCommonProperties>();
        int id = item.photonView.viewID;
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => item.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(Vector3.right, item.GetComponent<Rigidbody>().velocity);
        // After 20 s the item announces LateDestroyItm and is moved to the origin. It must still
        // exist 2.9 s later and be removed by 3.1 s.
        Host.Run(20f);
        Assert.Contains(PhotonServer.Outbox, r => r.Method == "LateDestroyItm");
        Assert.Equal(Vector3.zero, item.transform.position);
        Host.Run(2.9f);
        Assert.True(item);
        Host.Run(0.2f);
        Assert.Contains(id, PhotonServer.Removed);
        Assert.False(item);
    }

    [Fact]
    public void EmptyPickupRemovedByOwner()
    {
        EnterMatch();
        var bob = PhotonServer.AddRemotePlayer("Bob");
        // Three pickups are created: an empty one owned locally, a full one, and an empty one
        // owned by another player. Only the local empty one is removed after a frame, so removal
        // is left to the owner.
        GameObject empty = Pickup(0, 8, null, 0), full = Pickup(0, -8), others = Pickup(8, 0, bob, 0);
        Host.Step();
        Assert.True(!empty && full && others);
        // Weapon 4 is shown by activating child 4 alone among the first twelve children.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 12).Where(i => full.transform.GetChild(i).gameObject.activeSelf));
        var ui = Find<WeaponUiHandler>();
        Assert.False(ui.PickWeaponButtonAnimator.activeSelf);
        ui.PickupButtonActivate(true);
        ui.SetPickWeaponUi(full);
        Assert.True(ui.PickWeaponButtonAnimator.activeSelf);
        Assert.Equal(Color.white, ui.PickupButtonWeaponImage.color);
        Assert.Equal("Weapon 4", ui.pickupWeaponImage.sprite.name);
        // Passing null clears the pickup image to transparent.
        ui.SetPickWeaponUi(null);
        Assert.Equal(Color.clear, ui.pickupWeaponImage.color);
    }

    [Fact]
    public void PickupFreezesAtRestOrAt20s()
    {
        EnterMatch();
        var bob = PhotonServer.AddRemotePlayer("Bob");
        // A radius of 5.2 matches where an attracted pickup settles in PlanetGravity, so this one
        // starts at rest. It must be frozen as kinematic within 2.2 s.
        var ground = Pickup(0, 5.2f).GetComponent<GravityAttractor>();
        var air = Pickup(0, -15).GetComponent<GravityAttractor>();
        var others = Pickup(5.2f, 0, bob).GetComponent<GravityAttractor>();
        // With attraction off, this pickup never comes to rest and has to rely on the fail-safe.
        air.isAttracting = false;
        Host.Run(2.2f);
        Assert.True(ground.optimisingDone && ground.GetComponent<Rigidbody>().isKinematic);
        Assert.False(air.optimisingDone || others.optimisingDone);
        // Restarts the remote-owned pickup's settling before timing the fail-safe.
        others.DeOptimise();
        int id = air.GetComponent<PhotonView>().viewID, n = Debug.Logs.Count;
        // The local pickup is still present at 19.8 s but removed by 20.2 s. The remote-owned one
        // is not removed; instead it is marked optimised within a further 2 s and the fail-safe is
        // logged.
        Host.Run(17.6f);
        Assert.False(air.optimisingDone);
        Host.Run(0.4f);
        Assert.Contains(id, PhotonServer.Removed);
        Assert.True(others && !others.optimisingDone);
        Host.Run(2f);
        Assert.True(others.optimisingDone);
        Assert.Contains("OptimisingFailSafeSwitch()", Debug.Logs.Skip(n));
    }

    [Fact]
    public void PlanetGravity()
    {
        var p = EnterMatch().transform;
        // The player spawns at radius 5 with its up axis pointing away from the origin.
        Assert.Equal(5f, p.position.magnitude, 1);
        Assert.True(Vector3.Dot(p.up, p.position.normalized) > 0.999f);
        // Lifted to z 8, the player must fall back to radius 5 within 2 s and end with up along
        // +z.
        p.position = new Vector3(0, 0, 8);
        var bob = PhotonServer.AddRemotePlayer("Bob");
        // The pickup with attraction falls from x 8 to rest at 5.2. The one without attraction
        // stays at x -8.
        GravityAttractor on = Pickup(8, 0, bob).GetComponent<GravityAttractor>(), off = Pickup(-8, 0, bob).GetComponent<GravityAttractor>();
        off.isAttracting = false;
        var tree = Make<Straightner>("Tree").transform;
        tree.position = new Vector3(0, 0, -6);
        Host.Run(2f);
        Assert.Equal(5f, p.position.z, 1);
        Assert.True(Vector3.Dot(p.up, Vector3.forward) > 0.999f);
        Assert.Equal(5.2f, on.transform.position.x, 1);
        Assert.Equal(-8f, off.transform.position.x, 3);
        // A Straightner at z -6 turns so its up points away from the origin, along -z.
        Assert.True(Vector3.Dot(tree.up, -Vector3.forward) > 0.9999f);
    }

    [Fact]
    public void CameraZoomAimAndScope()
    {
        EnterMatch();
        var cam = Find<CameraController>();
        // Distance between the focus lens and its nearest position. It should shrink by more than
        // 1 while moving forward.
        float Near() => Vector3.Distance(cam.cameraFocusLense.localPosition, cam.NearestPosition);
        float still = Near();
        CnInputManager.SetAxis("Vertical", 1f);
        CnInputManager.SetAxis("AimHorizontal", 0.5f);
        Host.Run(2f);
        Assert.True(Near() < still - 1f);
        // Aiming right at half deflection shifts the movement lens past 0.3 on x.
        Assert.True(cam.cameraMovementLense.localPosition.x > 0.3f);
        // Each Scope press toggles the scope: the first goes to the far position labelled 2x, the
        // second back to the close position labelled 1x.
        foreach (var (text, pos) in new[] { ("2x", cam.camScopeFar), ("1x", cam.camScopeClose) })
        {
            CnInputManager.PressButton("Scope");
            Host.Step();
            Assert.Equal(text, cam.ScopeText.text);
            Assert.Equal(pos, cam.cameraScopeLense.localPosition);
        }
    }

    [Fact]
    public void FollowersTrackTargets()
    {
        var target = World.Obj("Target").transform;
        target.position = new Vector3(4, 0, 0);
        target.rotation = Quaternion.Euler(30, 90, 0);
        // A LerpSpeed of 1 snaps to the target in one step. At 0.5 the follower goes half way from
        // the origin, so (4,0,0) gives (2,0,0) and the rotation does not yet match.
        foreach (float k in new[] { 1f, 0.5f })
        {
            var f = Make<FollowObject>("F");
            var r = f.gameObject.AddComponent<FollowRotation>();
            f.Target = r.Target = target.gameObject;
            f.LerpSpeed = r.LerpSpeed = k;
            Host.Step();
            Assert.Equal(target.position * k, f.transform.position);
            Assert.Equal(k == 1f, target.rotation == f.transform.rotation);
        }
        // A bar with a PlayerCam faces the same way as that camera. One without a camera keeps the
        // identity rotation and raises no errors.
        HealthBarRotator bar = Make<HealthBarRotator>("Bar"), loose = Make<HealthBarRotator>("Loose");
        bar.PlayerCam = target;
        Host.Step();
        Assert.True(Vector3.Dot(bar.transform.forward, target.forward) > 0.999f);
        Assert.Equal(Quaternion.identity, loose.transform.rotation);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RayCasterBlocker()
    {
        var caster = Make<RayCaster>("Caster");
        caster.muzzleTransform = World.Obj("Muzzle").transform;
        caster.muzzleTransform.position = new Vector3(0, 0, 5);
        caster.Blocker = World.Obj("Blocker");
        var wall = Make<SphereCollider>("Wall").gameObject;
        // The muzzle sits at z 5. A layer 9 collider at z 2, between the muzzle and the origin,
        // shows the blocker. The same collider at z 8 or on layer 0 leaves it hidden.
        foreach (var (layer, z, shown) in new[] { (9, 2f, true), (9, 8f, false), (0, 2f, false) })
        {
            wall.layer = layer;
            wall.transform.position = new Vector3(0, 0, z);
            Host.Step();
            Assert.Equal(shown, caster.Blocker.activeSelf);
        }
        // The blocker is kept at the muzzle position.
        Assert.Equal(caster.muzzleTransform.position, caster.Blocker.transform.position);
    }

    [Fact]
    public void FaderLockAndFade()
    {
        EnterMatch();
        var fader = Find<UI_Fader>();
        var text = Find<DeathmatchScoreboard>().ServerName;
        // While locked, Hide has no effect and the text stays fully opaque.
        fader.LockShowUI();
        Host.Run(2f);
        fader.Hide();
        Host.Run(1f);
        Assert.True(text.color.a > 0.99f);
        fader.UnLockShowUI();
        // Once unlocked, Hide fades the alpha gradually. It is part way at 0.1 s and near zero by
        // 2.1 s.
        fader.Hide();
        Host.Run(0.1f);
        Assert.InRange(text.color.a, 0.1f, 0.9f);
        Host.Run(2f);
        Assert.True(text.color.a < 0.01f);
    }

    [Fact]
    public void OldFaderRestoresColours()
    {
        var fader = Make<UI_Fader_Depricated>("Panel");
        // Starting hidden zeroes the alpha of both child graphics on the first frame. Show then
        // restores their own colours: red for the image and white for the text.
        fader.startAsHidden = true;
        var image = World.Ui<Image>("Image", fader.transform);
        var text = World.Ui<Text>("Text", fader.transform);
        image.color = Color.red;
        Host.Step();
        Assert.True(image.color.a == 0f && text.color.a == 0f);
        fader.Show();
        Host.Run(1f);
        Assert.True(image.color == Color.red && text.color == Color.white);
        fader.Hide();
        Host.Run(1f);
        Assert.True(image.color.a == 0f && text.color.a == 0f);
    }

    [Fact]
    public void BlinkTimeAndWeaponImage()
    {
        EnterMatch();
        var blink = Find<BlinkNotification>();
        var anim = blink.GetComponent<Animator>();
        blink.SetNotification("Wave 2");
        Assert.Equal("Wave 2", blink.GetComponentInChildren<Text>().text);
        blink.Blink(true, 1f);
        Host.Run(0.5f);
        // A second Blink restarts the one-second timer. The flag is still set at 1.2 s, past the
        // first call's end, and clears by 1.6 s.
        blink.Blink(true, 1f);
        Host.Run(0.7f);
        Assert.True(anim.GetBool("Blink"));
        Host.Run(0.4f);
        Assert.False(anim.GetBool("Blink"));
        // Without a duration, the blink stays on for at least 2 s.
        blink.Blink(true);
        Host.Run(2f);
        Assert.True(anim.GetBool("Blink"));
        Assert.Equal("Weapon 1", Find<WeaponImage>().GetComponentInChildren<Image>().sprite.name);
    }

    [Fact]
    public void ButtonClickSound()
    {
        // Loads the menu scene and waits 4.5 s before looking for the sound component.
        Host.LoadScene("NewGuiTest");
        Host.Run(4.5f);
        var sound = Find<ButtonClickSounds>();
        var src = sound.GetComponent<AudioSource>();
        Assert.Equal("click", src.clip.name);
        Assert.False(src.playOnAwake || src.isPlaying);
        sound.GetComponent<Button>().Click();
        Assert.Equal(1, src.PlayCount);
        int n = Debug.Logs.Count;
        // A ButtonClickSounds placed on an object without a Button logs an error instead of
        // playing.
        Make<ButtonClickSounds>("NoButton");
        Host.Step();
        Assert.Contains("No button found !!", Debug.Logs.Skip(n));
    }

    [Fact]
    public void HudButtonSounds()
    {
        EnterMatch();
        var src = Find<GUI_SoundManager_Ingame>().GetComponent<AudioSource>();
        foreach (var b in new[] { "Reload", "pause" })
        {
            CnInputManager.PressButton(b);
            Host.Step();
            // Reload plays "reload click" and pause plays "click", one playback per press, for two
            // in total.
            Assert.Equal(b == "pause" ? "click" : "reload click", src.clip.name);
        }
        Assert.Equal(2, src.PlayCount);
    }

    [Fact]
    public void RagdollCopy()
    {
        var model = World.Obj("Model").transform;
        // The source hip carries a rigidbody of mass 3, a disabled box collider and a capsule
        // collider that share a centre. The leg is a trigger sphere of radius 0.7.
        var hip = World.Obj("Hip", model, typeof(Rigidbody), typeof(BoxCollider), typeof(CapsuleCollider));
        hip.GetComponent<Rigidbody>().mass = 3f;
        var box = hip.GetComponent<BoxCollider>();
        box.size = Vector3.one * 2;
        box.center = hip.GetComponent<CapsuleCollider>().center = Vector3.up;
        box.enabled = false;
        var leg = Make<SphereCollider>("Leg", model);
        leg.radius = 0.7f;
        leg.isTrigger = true;
        leg.center = Vector3.right;
        var doll = World.Obj("Doll");
        // The doll's children match the source's by name. Its hip has no components, while its leg
        // already has a sphere collider.
        var myHip = World.Obj("Hip", doll.transform);
        var myLeg = Make<SphereCollider>("Leg", doll.transform);
        var helper = doll.AddComponent<RagdollHelperScript>();
        helper.copyFrom = model.gameObject;
        Assert.False(helper.enabled);
        int n = Debug.Logs.Count;
        // The helper starts disabled. Enabling it copies everything in one frame, logs the two
        // expected lines and disables it again.
        helper.enabled = true;
        Host.Step();
        Assert.Equal(new[] { "2", "CopyingDone !" }, Debug.Logs.Skip(n));
        Assert.False(helper.enabled);
        Assert.Equal(3f, myHip.GetComponent<Rigidbody>().mass);
        var myBox = myHip.GetComponent<BoxCollider>();
        Assert.True(myBox.size == box.size && !myBox.enabled);
        // The leg's existing sphere is reused rather than duplicated. Its radius and centre are
        // copied, but it stays a non-trigger.
        Assert.Equal(myLeg, myLeg.gameObject.GetComponents<SphereCollider>().Single());
        Assert.True(myLeg.radius == 0.7f && !myLeg.isTrigger);
        Assert.Equal(new[] { Vector3.up, Vector3.up, Vector3.right }, new[] { myBox.center, myHip.GetComponent<CapsuleCollider>().center, myLeg.center });
        // Copying between different collider types, a sphere into a box, yields null.
        Assert.Null(Copier.GetCopyOf<Collider>(myLeg, box));
    }

    [Fact]
    public void FlameFlicker()
    {
        var flame = Make<Light>("Flame").transform;
        flame.gameObject.AddComponent<FlameLightFlicker>();
        Host.Run(0.2f);
        var a = flame.position;
        Host.Run(0.2f);
        // The light moves between samples but stays within 0.2 of the origin.
        Assert.True(a != flame.position && a.magnitude <= 0.2f && flame.position.magnitude <= 0.2f);
    }

    [Fact]
    public void UrlButtonOpensUrl()
    {
        var link = World.Obj("Link", null, typeof(Button), typeof(UrlButton)).GetComponent<UrlButton>();
        // The url field is read again on each click, so changing it between steps changes the
        // address that is opened.
        foreach (var url in new[] { "https://a.example", "https://b.example" })
        {
            link.url = url;
            Host.Step();
            link.GetComponent<Button>().Click();
            Assert.Equal(url, Application.OpenedUrls.Last());
        }
    }
}
