/*
 * Drives the weapon scripts through a simulated match and checks what firing, reloading, switching
 * and sniper hits leave behind. Each test enters a match, steers input with CnInputManager axes
 * and buttons, and moves time forward with Host.Run or Host.Step. It then reads clip and reserve
 * counts from WeaponInventory slots, HUD text and colours, Animator parameters, and the RPCs
 * recorded in PhotonServer.Outbox. Remote copies are spawned for a second player and fed RPCs with
 * PhotonServer.Receive. The tests then check that these copies replay the owner's state and send
 * nothing back.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Reads the Animator from the first child of the transform, so every call assumes the
    /// character model is child 0.
    /// </summary>
    static Animator Anim(Component c) => c.transform.GetChild(0).GetComponent<Animator>();
    /// <summary>
    /// Matches only RPCs buffered for other clients, so calls targeted at All are never counted
    /// here. Arguments are compared with object.Equals on the boxed values, so an int argument must
    /// be passed as an int.
    /// </summary>
    static bool Sent(string method, object arg) =>
        PhotonServer.Outbox.Any(r => r.Method == method && r.Targets == PhotonTargets.OthersBuffered && Equals(r.Args[0], arg));

    [Fact]
    public void AimStickFiresAndEmptyClipReloads()
    {
        var shooter = EnterMatch();
        var slot = shooter.GetComponent<WeaponInventory>().carryWeapons[0];
        var hud = Find<WeaponUiHandler>();
        // Full horizontal aim deflection fires. The 0.89 deflection in ReloadRulesAtEdges does
        // not, so the firing threshold lies between the two.
        CnInputManager.SetAxis("AimHorizontal", 1f);
        Host.Run(1f);
        // The clip starts at 30. One second of fire should spend about ten rounds, and the 9 to 11
        // range absorbs frame timing. Every shot must also emit one particle and play one "shot 1"
        // clip.
        int shots = 30 - slot.currentClip;
        Assert.InRange(shots, 9, 11);
        Assert.Equal(shots, shooter.BulletParticleSystem.particleCount);
        Assert.Equal(shots, shooter.GetComponent<AudioSource>().OneShots.Count(c => c.name == "shot 1"));
        Assert.Equal(slot.currentClip.ToString(), hud.primaryWeaponClip.text);
        // Firing only drains the clip, so the reserve shown on the HUD stays at 150.
        Assert.Equal("150", hud.primaryWeaponAmmos.text);
        Assert.Equal(Color.white, hud.ReloadUiButton.color);
        Assert.True(Anim(shooter).GetBool("Shoot_b"));
        Assert.True(Sent("ShootSync", true));
        // Keeps firing until the clip is empty, giving up after 3 seconds of simulated time.
        Program.RunUntil(() => slot.currentClip == 0, 3f);
        CnInputManager.SetAxis("AimHorizontal", 0f);
        // Aim is released with an empty clip and no Reload press, so a reload must start by itself
        // within 0.6 s.
        Host.Run(0.6f);
        Assert.True(Anim(shooter).GetBool("Reload_b"));
        Assert.True(Sent("ReloadAnim", true) && Sent("ShootSync", false));
        Assert.Equal("Reloading...", hud.reloadingText.text);
        Assert.Equal(Color.clear, hud.ReloadUiButton.color);
        Host.Run(1f);
        // The reload moves 30 rounds from the 150 reserve, leaving 120, and it finishes within 1.6
        // s of the clip emptying.
        Assert.Equal(new[] { 30, 120 }, new[] { slot.currentClip, slot.currentAmmo });
        Assert.Equal("120", hud.primaryWeaponAmmos.text);
        Assert.False(Anim(shooter).GetBool("Reload_b"));
        Assert.True(Sent("ReloadAnim", false));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReloadRulesAtEdges()
    {
        var shooter = EnterMatch();
        var slot = shooter.GetComponent<WeaponInventory>().carryWeapons[0];
        // A 0.89 deflection is below the firing threshold, so the clip must stay full.
        CnInputManager.SetAxis("AimHorizontal", 0.89f);
        Host.Run(0.5f);
        Assert.Equal(30, slot.currentClip);
        // Reload is ignored while the clip is already full, both locally and over the network.
        CnInputManager.PressButton("Reload");
        Host.Run(0.1f);
        Assert.False(Anim(shooter).GetBool("Reload_b"));
        Assert.False(Sent("ReloadAnim", true));
        // The reserve holds fewer rounds than the clip lacks. A clip of 10 needs 20, but only 5
        // are moved, giving 15 in the clip and 0 in reserve.
        slot.currentClip = 10;
        slot.currentAmmo = 5;
        CnInputManager.PressButton("Reload");
        Host.Run(1.6f);
        Assert.Equal(new[] { 15, 0 }, new[] { slot.currentClip, slot.currentAmmo });
        // With the reserve at zero, the reload button is hidden.
        Assert.Equal(Color.clear, Find<WeaponUiHandler>().ReloadUiButton.color);
        // Clip and reserve are both empty, so neither aiming nor Reload may produce a shot or
        // start the reload animation.
        slot.currentClip = 0;
        CnInputManager.SetAxis("AimHorizontal", 1f);
        CnInputManager.PressButton("Reload");
        Host.Run(0.5f);
        Assert.False(Anim(shooter).GetBool("Reload_b"));
        Assert.Equal(0, shooter.BulletParticleSystem.particleCount);
    }

    static GameObject Remote(Vector3 pos)
    {
        // Spawns a Player owned by a newly added remote player, with three zeros as instantiation
        // data. One step lets the copy run a frame before tests inspect it or send it RPCs.
        var go = PhotonServer.InstantiateRemote("Player", pos, Quaternion.identity, new object[] { 0, 0, 0 }, PhotonServer.AddRemotePlayer("Ann"));
        Host.Step();
        return go;
    }

    [Fact]
    public void RemoteCopyReplaysShooting()
    {
        EnterMatch();
        var copy = Remote(-Vector3.up * 5f);
        var view = copy.GetComponent<PhotonView>();
        // These RPCs arrive as if sent by the copy's owner: select weapon 1, start shooting, walk,
        // then reload.
        PhotonServer.Receive(view, "SwitchWeaponSync", 1);
        PhotonServer.Receive(view, "ShootSync", true);
        PhotonServer.Receive(view, "WalkAnim", true);
        PhotonServer.Receive(view, "ReloadAnim", true);
        Host.Run(5f);
        // The copy only replays state, so it must never send an RPC through its own view.
        Assert.DoesNotContain(PhotonServer.Outbox, r => r.View == view);
        var shooter = copy.GetComponent<WeaponShooter>();
        // The remote copy has no clip to drain, so it keeps emitting shots for the full 5 s. The
        // lower bound of 4 particles is looser than the local test because of this.
        Assert.True(shooter.BulletParticleSystem.particleCount >= 4);
        Assert.True(Anim(copy.transform).GetBool("Shoot_b"));
        // WalkAnim true must set Speed_f to exactly 0.4999.
        Assert.Equal(0.4999f, Anim(copy.transform).GetFloat("Speed_f"));
        Assert.True(Anim(copy.transform).GetBool("Reload_b"));
        Assert.False(shooter.WeaponsLos[0].activeSelf);
        // The HUD reflects only the local player's clip, so remote firing leaves it at 30.
        Assert.Equal("30", Find<WeaponUiHandler>().primaryWeaponClip.text);
        PhotonServer.Receive(view, "ShootSync", false);
        // Allows 0.2 s for a shot already underway. After that the particle count must stay frozen
        // for the next 1.5 s.
        Host.Run(0.2f);
        int count = shooter.BulletParticleSystem.particleCount;
        Host.Run(1.5f);
        Assert.Equal(count, shooter.BulletParticleSystem.particleCount);
        Assert.False(Anim(copy.transform).GetBool("Shoot_b"));
        Assert.False(shooter.WeaponsLos[0].activeSelf);
    }

    [Fact]
    public void InventoryArmsPrimaryAndSwitches()
    {
        var shooter = EnterMatch();
        // weaponAndAnim is indexed by weapon number. The first inventory slot carries weapon 1 and
        // the second carries weapon 7.
        var hand = shooter.GetComponent<InHandWeapon>().weaponAndAnim;
        var sprite = GameObject.FindGameObjectWithTag("WeaponUI").transform.GetChild(0).GetComponent<Image>();
        Assert.True(hand[1].Weapon.activeSelf);
        Assert.Equal(1, shooter.WeaponIndex);
        Assert.Same(hand[1].shootingParticleSystem, shooter.BulletParticleSystem);
        Assert.Equal("Weapon 1", sprite.sprite.name);
        Assert.True(Sent("SwitchWeaponSync", 1));
        var hud = Find<WeaponUiHandler>();
        CnInputManager.PressButton("SwitchWeapon");
        Host.Step();
        // After the switch, the primary HUD fields show the second slot's clip of 5 and reserve of
        // 15.
        Assert.Equal(new[] { "5", "15" }, new[] { hud.primaryWeaponClip.text, hud.primaryWeaponAmmos.text });
        Assert.False(hand[1].Weapon.activeSelf);
        Assert.True(hand[7].Weapon.activeSelf);
        Assert.Equal(2, Anim(shooter).GetInteger("WeaponType_int"));
        // Weapon 7 has no bullet particle system, so the shooter's reference becomes null. Its
        // audio and muzzle are taken from weapon 7's assets and barrel.
        Assert.Null(shooter.BulletParticleSystem);
        Assert.Equal("Weapon 7", sprite.sprite.name);
        Assert.Equal("shot 7", shooter.weaponAssets.shootAudioClip.name);
        Assert.Equal(hand[7].WeaponBarrel.transform.position, shooter.weaponAssets.Muzzle.transform.position);
        Assert.True(Sent("SwitchWeaponSync", 7));
        var slots = shooter.GetComponent<WeaponInventory>().carryWeapons;
        slots[0].currentClip = 10;
        slots[1].currentClip = 2;
        CnInputManager.PressButton("SwitchWeapon");
        Host.Step();
        Assert.True(hand[1].Weapon.activeSelf && Sent("SwitchWeaponSync", 1));
        Assert.Equal("Weapon 1", sprite.sprite.name);
        // A reload is started and then interrupted by a switch 0.5 s later. After a further 1.5 s,
        // every clip and reserve still holds its earlier value, so switching must cancel the
        // pending refill.
        CnInputManager.PressButton("Reload");
        Host.Run(0.5f);
        CnInputManager.PressButton("SwitchWeapon");
        Host.Run(1.5f);
        Assert.Equal(new[] { 10, 2, 150, 15 }, new[] { slots[0].currentClip, slots[1].currentClip, slots[0].currentAmmo, slots[1].currentAmmo });
        Assert.False(Anim(shooter).GetBool("Reload_b"));
        int sent = PhotonServer.Outbox.Count;
        // Index -1 hides the weapon in hand but leaves WeaponIndex at 7, and it sends no RPC.
        shooter.GetComponent<WeaponSwitcher>().SwitchWeapon(-1);
        Assert.False(hand[7].Weapon.activeSelf);
        Assert.Equal(7, shooter.WeaponIndex);
        Assert.Equal(sent, PhotonServer.Outbox.Count);
    }

    [Fact]
    public void RemoteSwitchLeavesHudAndNetworkAlone()
    {
        EnterMatch();
        var copy = Remote(-Vector3.up * 5f);
        int sent = PhotonServer.Outbox.Count;
        // A remote switch must show weapon 7 on the copy only. The local HUD sprite stays on
        // weapon 1 and nothing is sent.
        PhotonServer.Receive(copy.GetComponent<PhotonView>(), "SwitchWeaponSync", 7);
        var hand = copy.GetComponent<InHandWeapon>().weaponAndAnim;
        Assert.True(hand[7].Weapon.activeSelf);
        Assert.False(hand[0].Weapon.activeSelf);
        Assert.Equal(7, copy.GetComponent<WeaponShooter>().WeaponIndex);
        Assert.Equal("Weapon 1", GameObject.FindGameObjectWithTag("WeaponUI").transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(sent, PhotonServer.Outbox.Count);
    }

    [Fact]
    public void SniperShotOrbitsHitsAndFades()
    {
        var shooter = EnterMatch();
        CnInputManager.PressButton("SwitchWeapon");
        Host.Step();
        // The shot is fired along this up direction. The victim is placed 5 units the opposite
        // way, so the shot has to travel round the planet to reach it.
        Vector3 up = shooter.WeaponAngleReference.up;
        // The trail is expected to start 1.1 units farther from the origin than the shooter.
        float range = shooter.transform.position.magnitude + 1.1f;
        var victim = Remote(-up * 5f);
        // The axis is held for a single frame, which fires one sniper round and takes the clip
        // from 5 to 4.
        CnInputManager.SetAxis("AimHorizontal", 1f);
        Host.Step();
        CnInputManager.SetAxis("AimHorizontal", 0f);
        var shot = Find<SniperRotator>();
        Assert.Equal(4, shooter.GetComponent<WeaponInventory>().carryWeapons[1].currentClip);
        var trail = shot.MainTrailRenderer;
        Assert.Equal(range, trail.position.magnitude, 2);
        Assert.True(Vector3.Dot(trail.position.normalized, up) > 0.99f);
        // After 0.5 s the trail has turned about a quarter of the way round. Its direction is then
        // nearly perpendicular to up, with a dot product within ±0.2.
        Host.Run(0.5f);
        Assert.True(trail.gameObject.activeSelf);
        Assert.InRange(Vector3.Dot(trail.position.normalized, up), -0.2f, 0.2f);
        Assert.Equal(100, victim.GetComponent<Pun_HealthManager>().Health);
        // The hit lands between 0.5 and 1.1 s and takes 50 health. It is broadcast to All with the
        // shooter's player ID.
        Host.Run(0.6f);
        Assert.Equal(50, victim.GetComponent<Pun_HealthManager>().Health);
        Assert.Contains(PhotonServer.Outbox, r => r.Method == "SniperHit" && r.Targets == PhotonTargets.All && Equals(r.Args[0], PhotonNetwork.player.ID));
        // The rotator is destroyed on impact, while the trail is detached and outlives it for up
        // to a second.
        Assert.False(shot);
        Assert.True(trail && trail.parent == null);
        Host.Run(1f);
        Assert.False(trail);
        // Kill credit comes from the victim's CreditKill. It must raise the player's kills
        // property, the match statistic and the stored Kills preference, each by one.
        PhotonServer.Receive(victim.GetComponent<PhotonView>(), "CreditKill", PhotonNetwork.player.ID);
        Assert.Equal(1, PhotonNetwork.player.CustomProperties["kills"]);
        Assert.Equal(1, MatchStatsCommonScript.Stats_PlayersKilled);
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeathCountedOnceAndSuicideApart()
    {
        var me = EnterMatch().GetComponent<PhotonView>();
        int ann = PhotonServer.AddRemotePlayer("Ann").ID, my = PhotonNetwork.player.ID;
        // With 100 health and the 50 damage per hit seen in the sniper test, the second hit is
        // lethal. The third hit must not count another death or send a second CreditKill.
        for (int i = 0; i < 3; i++) PhotonServer.Receive(me, "SniperHit", ann);
        var props = PhotonNetwork.player.CustomProperties;
        Assert.Equal(1, props["deaths"]);
        Assert.Equal(0, props["kills"]);
        Assert.Equal(1, MatchStatsCommonScript.Stats_Deaths);
        Assert.Single(PhotonServer.Outbox, r => r.Method == "CreditKill" && Equals(r.Args[0], ann));
        // A fresh local body takes one hit from the remote player and then a lethal hit carrying
        // the local ID. This counts as a suicide rather than a death in the properties and sends
        // no CreditKill, but the stored Deaths preference still rises to 2.
        var body = PhotonNetwork.Instantiate("Player", -Vector3.up * 5f, Quaternion.identity, 0, new object[] { 0, 0, 0 });
        Host.Step();
        PhotonServer.Receive(body.GetComponent<PhotonView>(), "SniperHit", ann);
        PhotonServer.Receive(body.GetComponent<PhotonView>(), "SniperHit", my);
        Assert.Equal(1, props["suicides"]);
        Assert.Equal(1, props["deaths"]);
        Assert.Equal(1, MatchStatsCommonScript.Stats_Suicides);
        Assert.Equal(2, PlayerPrefs.GetInt("Deaths"));
        Assert.Equal(1, PhotonServer.Outbox.Count(r => r.Method == "CreditKill"));
    }
}
