/*
 * Tests the weapons' projectiles in a match: the orbiting rocket and vortex, the landing mine and
 * its network trigger, the sky grenade and its children, explosion ownership and push, and fake
 * explosions sent to others. Fire enters a match, puts the weapon under test in slot 0 and fires
 * it with a one-frame aim pulse. Remote spawns objects owned by a second player, Bob, who is made
 * on first use. Ball places a collider to hit. Checks compare our own projectiles, which time out
 * and explode, with remote ones, which only react to RPCs.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using Xunit;

public class ProjectileTests : GameTest
{
    PhotonPlayer bob;

    // Enters a match with weapon w and fires it once.
    static WeaponShooter Fire(int w)
    {
        var s = EnterMatch();
        // Slot 0 is overwritten so that switching to index w finds a loaded weapon.
        s.GetComponent<WeaponInventory>().carryWeapons[0] = new CarryWeapon { weaponIndex = w, currentAmmo = 5, currentClip = 3 };
        s.GetComponent<WeaponSwitcher>().SwitchWeapon(w);
        // Aim is held for one frame only, so exactly one shot fires.
        CnInputManager.SetAxis("AimHorizontal", 1f);
        Host.Step();
        CnInputManager.SetAxis("AimHorizontal", 0f);
        return s;
    }

    GameObject Remote(string prefab, Vector3 pos, params object[] data) =>
        PhotonServer.InstantiateRemote(prefab, pos, Quaternion.identity, data, bob ??= PhotonServer.AddRemotePlayer("Bob"));

    static void Ball(Vector3 pos, bool rigid = false)
    {
        var g = World.Obj("Ball", null, typeof(SphereCollider));
        g.transform.position = pos;
        // The kinematic Rigidbody matters for mines, which trigger only on a body that has one.
        if (rigid) g.AddComponent<Rigidbody>().isKinematic = true;
    }

    static int Me => PhotonNetwork.player.ID;
    static int Sent(string method) => PhotonServer.Outbox.Count(r => r.Method == method);
    static ExplosionCommonProperties[] Blasts => Object.FindObjectsOfType<ExplosionCommonProperties>();
    // A point on the rocket's orbit 5 degrees ahead.
    static Vector3 Ahead(RpgRotator r) => r.transform.rotation * Quaternion.Euler(5, 0, 0) * r.positioner.localPosition;

    [Fact]
    public void RpgSpeedsUpAndHits()
    {
        var s = Fire(8);
        var rpg = Find<RpgRotator>();
        int id = rpg.photonView.viewID;
        // The rocket orbits at the shooter's distance from the centre plus 1.1.
        Assert.Equal(s.transform.position.magnitude + 1.1f, rpg.positioner.localPosition.y, 3);
        Host.Run(1f);
        // After 1 s the rotate speed has reached 200 and the trail is on.
        Assert.Equal(200f, rpg.RotateSpeed);
        Assert.True(rpg.MainTrailRenderer.gameObject.activeSelf);
        Ball(Ahead(rpg));
        Host.Run(0.1f);
        Assert.False(rpg);
        Assert.Contains(id, PhotonServer.Removed);
        Assert.Equal(Me, Blasts.Single().Exploder_ID);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RpgIgnoresOwnObjects()
    {
        var s = Fire(8);
        Host.Run(0.5f);
        var rpg = Find<RpgRotator>();
        // Putting our own player in the path does not set the rocket off, but a remote pickup
        // there does, and makes exactly one blast.
        s.transform.position = Ahead(rpg);
        Host.Run(0.1f);
        Assert.True(rpg);
        Remote("WeaponPickup", Ahead(rpg));
        Host.Run(0.1f);
        Assert.False(rpg);
        Assert.Single(Blasts);
    }

    [Fact]
    public void RpgTimeoutOwnerOnly()
    {
        Fire(8);
        var rpg = Find<RpgRotator>();
        // A remote rocket with its own data must not time out here.
        var other = Remote("RpgRotator", Vector3.zero, 9f);
        // Our rocket explodes between 9.9 s and 10.1 s, and the remote one stays.
        Host.Run(9.9f);
        Assert.True(rpg);
        Assert.Empty(Blasts);
        Host.Run(0.2f);
        Assert.False(rpg);
        Assert.Single(Blasts);
        Assert.True(other);
    }

    [Fact]
    public void MineTriggersAndExplodes()
    {
        var s = Fire(9);
        var mine = Find<LaunchedMine>();
        int id = mine.photonView.viewID;
        var rb = mine.GetComponent<Rigidbody>();
        // The mine is launched faster than 4 along the weapon's forward direction. Within 4.5 s it
        // has settled on the surface, between the planet radius and half a unit above it.
        Assert.True(rb.velocity.magnitude > 4f && Vector3.Dot(rb.velocity.normalized, s.WeaponAngleReference.forward) > 0.99f);
        Host.Run(4.5f);
        Assert.True(rb.velocity.magnitude < 0.1f);
        Assert.InRange(mine.transform.position.magnitude, World.PlanetRadius, World.PlanetRadius + 0.5f);
        Ball(mine.transform.position, true);
        Host.Step();
        // Contact sends GetMineTrigger buffered to everyone. Within 0.1 s the mine glows, and 0.5
        // s later it explodes and is removed.
        Assert.Contains(PhotonServer.Outbox, r => r.Method == "GetMineTrigger" && r.Targets == PhotonTargets.AllBuffered);
        Host.Run(0.1f);
        Assert.True(mine && mine.Glow.activeSelf);
        Host.Run(0.5f);
        Assert.False(mine);
        Assert.Contains(id, PhotonServer.Removed);
        Assert.Equal(Me, Blasts.Single().Exploder_ID);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MineTriggerRules()
    {
        Fire(9);
        var mine = Find<LaunchedMine>();
        var other = Remote("Mine", new Vector3(8, 0, 0), Vector3.zero, Vector3.zero).GetComponent<LaunchedMine>();
        Host.Run(0.5f);
        // A kinematic ball placed while the mine is still moving, and later a ball without a
        // Rigidbody, must both fail to trigger it.
        Ball(mine.transform.position, true);
        Host.Run(1.1f);
        Ball(mine.transform.position);
        Host.Run(0.5f);
        Assert.Equal(0, Sent("GetMineTrigger"));
        // Three kinematic balls over three frames must send only one trigger.
        for (int i = 0; i < 3; i++)
        {
            Ball(mine.transform.position, true);
            Host.Step();
        }
        // A trigger received for the remote mine makes it glow, but only our own mine explodes,
        // with a single explosion RPC.
        PhotonServer.Receive(other.photonView, "GetMineTrigger");
        Host.Run(1f);
        Assert.Equal(1, Sent("GetMineTrigger"));
        Assert.Equal(1, Sent("CreateExplosionMine"));
        Assert.False(mine);
        Assert.True(other && other.Glow.activeSelf);
    }

    [Fact]
    public void VortexRemovedByOwner()
    {
        var s = Fire(10);
        var v = Find<VortexRotator>();
        int id = v.photonView.viewID;
        var other = Remote("VortexRotator", Vector3.zero, 8f, 5);
        // Our vortex carries our id, starts at the shooter's distance plus 1.1 and moves more than
        // 1 unit, and the owner removes it between 9.9 s and 10.1 s. The remote one stays.
        Assert.Equal(Me, v.ExplodersId);
        Assert.Equal(s.transform.position.magnitude + 1.1f, v.positioner.localPosition.y, 3);
        var start = v.positioner.position;
        Host.Run(9.9f);
        Assert.True(v);
        Assert.True(Vector3.Distance(start, v.positioner.position) > 1f);
        Host.Run(0.2f);
        Assert.False(v);
        Assert.Contains(id, PhotonServer.Removed);
        Assert.True(other);
    }

    [Fact]
    public void SkyGrenadeAndChildren()
    {
        Fire(11);
        var g = Find<SkyBlasterGrenade>();
        var v = g.GetComponent<Rigidbody>().velocity;
        Assert.True(v.magnitude > 5f);
        Host.Run(0.2f);
        // The ball is placed 0.1 s ahead along the grenade's velocity, so the grenade flies into
        // it.
        Ball(g.transform.position + v * 0.1f);
        Host.Run(0.1f);
        Assert.False(g);
        Assert.Equal(Me, Blasts.Single().Exploder_ID);
        var kids = Object.FindObjectsOfType<SkyblasterChild>();
        // The main blast spawns four children, each marked as ours with our id.
        Assert.Equal(4, kids.Length);
        Assert.All(kids, k => Assert.True(k.me && k.ExplodersId == Me));
        Host.Run(0.5f);
        // At 0.5 s a child ignores contact. At 1.0 s contact destroys it within 0.06 s, giving 2
        // blasts.
        Ball(kids[0].transform.position);
        Host.Step();
        Assert.True(kids[0]);
        Host.Run(0.5f);
        Ball(kids[0].transform.position);
        Host.Run(0.06f);
        Assert.False(kids[0]);
        Assert.Equal(2, Blasts.Length);
        Host.Run(5f);
        Assert.All(kids, k => Assert.False(k));
        // Within 5 s all children are gone, giving 5 blasts: the main one plus 4 children.
        Assert.Equal(5, Blasts.Length);
    }

    [Fact]
    public void RemoteSkyGrenade()
    {
        EnterMatch();
        var g = Remote("SkyGrenade", new Vector3(8, 0, 0), Vector3.zero);
        // A remote grenade does not explode locally on contact. Its blast comes from the
        // MainSkyExplosion RPC, carrying Bob's id.
        Ball(g.transform.position);
        Host.Run(0.1f);
        Assert.True(g);
        PhotonServer.Receive(g.GetComponent<PhotonView>(), "MainSkyExplosion", new Vector3(0, 0, 8), Vector3.forward, bob.ID);
        Assert.Equal(bob.ID, Blasts.Single().Exploder_ID);
        var kids = Object.FindObjectsOfType<SkyblasterChild>();
        Assert.All(kids, k => Assert.False(k.me));
        Host.Run(1.02f);
        Ball(kids[0].transform.position);
        // A remote child is destroyed on contact but adds no local blast.
        Host.Run(0.06f);
        Assert.False(kids[0]);
        Assert.Single(Blasts);
    }

    [Fact]
    public void ExplosionIdAndPush()
    {
        EnterMatch();
        var pos = new Vector3(0, 0, 9);
        // Four pickups at x offsets 1, -1, 0 (raised by 1) and 3 around the blast point. The
        // second is kinematic and the third ignores explosions.
        var bodies = new[] { 1, -1, 0, 3 }.Select(x => Remote("WeaponPickup", pos + new Vector3(x, x == 0 ? 1 : 0, 0)).GetComponent<Rigidbody>()).ToArray();
        bodies[1].isKinematic = true;
        bodies[2].GetComponent<GravityAttractor>().AffectedByExplosions = false;
        var rpg = Remote("RpgRotator", Vector3.zero, 9f);
        Host.Step();
        // Gravity and velocity are cleared after a frame, so the only change in velocity comes
        // from the blast.
        foreach (var b in bodies) { b.GetComponent<GravityAttractor>().isAttracting = false; b.velocity = Vector3.zero; }
        PhotonServer.Receive(rpg.GetComponent<PhotonView>(), "CreateExplosion", pos, bob.ID);
        Host.Step();
        Assert.Equal(bob.ID, Blasts.Single().Exploder_ID);
        // Only the first body is pushed. The kinematic one, the one that opts out and the one 3
        // units away stay still.
        Assert.True(Vector3.Distance(new Vector3(1, 2, 0), bodies[0].velocity) < 0.01f);
        Assert.All(bodies.Skip(1), b => Assert.Equal(Vector3.zero, b.velocity));
    }

    [Fact]
    public void FakeExplosionForOthers()
    {
        var s = EnterMatch();
        var pos = new Vector3(0, 0, 9);
        // The fake explosion is only sent to others and creates nothing locally. Receiving it
        // creates a FakeExploder at the point and no real explosion.
        s.GetComponent<ExplosionManager>().ExplodeForOthers(pos);
        Assert.Contains(PhotonServer.Outbox, r => r.Method == "MakeFakeExplosion" && r.Targets == PhotonTargets.Others);
        Assert.Null(Find<FakeExploder>());
        PhotonServer.Receive(Remote("Player", new Vector3(0, -6, 0)).GetComponent<PhotonView>(), "MakeFakeExplosion", pos);
        Assert.Equal(pos, Find<FakeExploder>().transform.position);
        Assert.Empty(Blasts);
    }
}
