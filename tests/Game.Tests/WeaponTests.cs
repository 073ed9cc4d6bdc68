/*
 * Plays scripted duels between two mechs with no computer control to check weapon behaviour.
 * Duel.Start builds both loadouts on preset 0's body and starts an elimination match in the
 * proving ground; Face places P2 in front of P1. Tests then send input through TestGame.Play and
 * check health, animator clip names, weapon modes and ammo counts. Frames advance through Play's
 * waits or through EngineHost.Step, which Face and Seen call directly. P1 takes keyboard input and
 * P2 is bound to Rewired player 1 with a keyboard layout, so one script can drive both mechs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Two human mechs of the same body in the proving ground: P1 on the keyboard (system player), P2 on Rewired player 1, each with the given
// weapons (left, right, shoulder, back, internals...).
public static class Duel
{
    /// <summary>
    /// These are the ids that play scripts address, as in "press {P1} UseWeaponLeft".
    /// </summary>
    public const int P1 = PlayerInput.RewiredKeyboardId, P2 = 1;

    public static EquippableWeapon Weapon(string name)
    {
        // A null name marks an empty slot; any other name is loaded from Resources under
        // Data/Equipment, and a missing asset also yields null.
        return name == null ? null : Resources.Load<EquippableWeapon>("Data/Equipment/" + name);
    }

    public static void Start(string[] p1, string[] p2)
    {
        // In the setup callback, each player n = 1, 2 gets a profile from preset 0. Entries 0–3 of
        // its array fill left, right, shoulder and back, and any further entries become internals.
        // Each array therefore needs at least four entries, with null for an empty slot.
        Match.Start("MapProvingGround", GameMode.Elimination, 0, s =>
        {
            string[][] loadouts = { p1, p2 };
            for (int n = 1; n <= 2; n++)
            {
                MechProfile profile = Data.Instance.MechPresets.data[0].ToMechProfile();
                string[] w = loadouts[n - 1];
                profile.weapons.left = Weapon(w[0]);
                profile.weapons.right = Weapon(w[1]);
                profile.weapons.shoulder = Weapon(w[2]);
                profile.weapons.back = Weapon(w[3]);
                profile.weapons.internals = w.Skip(4).Select(Weapon).ToList();
                s.SetMechProfile(n, profile);
            }
            // Binding player 2 to Rewired player P2 with the Keyboard layout lets "press {P2} ..."
            // lines drive the second mech.
            s.SetRewiredPlayer(2, ReInput.players.GetPlayer(P2));
            s.SetControlLayout(2, "Keyboard");
        }, ComputerLevel.None, ComputerLevel.None);
        // No test input is sent before Match.UntilPlaying returns.
        Match.UntilPlaying();
    }

    // Puts P2 the given distance in front of P1, facing it.
    public static void Face(float distance)
    {
        Transform a = Match.Mech(1).transform, b = Match.Mech(2).transform;
        // P2 is moved along P1's forward vector and turned to look back along −forward, so Face(7)
        // puts P2 7 units straight ahead and facing P1. One frame is stepped so the new transforms
        // are in place before the next input.
        b.position = a.position + a.forward * distance;
        b.rotation = Quaternion.LookRotation(-a.forward);
        EngineHost.Step();
    }

    // The player's weapon in a slot: Left, Right, Shoulder or Back.
    public static WeaponBase Arm(int player, PlayerWeapon.ActiveWeapon slot)
    {
        PlayerWeapon w = Match.Mech(player).GetComponent<PlayerWeapon>();
        // Any slot other than Left, Right or Shoulder returns the back weapon.
        return slot == PlayerWeapon.ActiveWeapon.Left ? w.weaponLeft : slot == PlayerWeapon.ActiveWeapon.Right ? w.weaponRight : slot == PlayerWeapon.ActiveWeapon.Shoulder ? w.weaponShoulder : w.weaponBack;
    }

    public static string State(int player)
    {
        // Reads the first clip playing on animator layer 0. An empty clip array throws
        // IndexOutOfRangeException.
        return Match.Mech(player).GetComponent<PlayerAnimation>().animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
    }

    public static string Mode(WeaponBase weapon)
    {
        return weapon.Get<WeaponLogicTransformable>().activeMode.name;
    }

    // Runs frames until the condition holds, at most the given seconds; true if it did.
    public static bool Seen(float seconds, Func<bool> condition)
    {
        // The loop assumes 60 frames per second, so Seen(1, …) checks up to 60 frames and
        // Seen(0.5f, …) up to 30. The condition is tested only after a step, so at least one frame
        // always runs.
        for (int i = 0; i < seconds * 60; i++)
        {
            EngineHost.Step();
            if (condition()) return true;
        }
        return false;
    }
}

public class WeaponTests
{
    const PlayerWeapon.ActiveWeapon Left = PlayerWeapon.ActiveWeapon.Left, Right = PlayerWeapon.ActiveWeapon.Right, Back = PlayerWeapon.ActiveWeapon.Back;
    /// <summary>
    /// Four null slots give a mech with no weapons.
    /// </summary>
    static readonly string[] Unarmed = { null, null, null, null };
    static readonly int P1 = Duel.P1, P2 = Duel.P2;

    [Fact]
    public void BladeCombosByDirectionHitAndStaggerTheTarget()
    {
        Duel.Start(new[] { null, "Weapon_Blade", null, null }, Unarmed);
        var states = new List<string>();
        var health = new List<float> { Match.Health(2) };
        bool staggered = false;
        // Three neutral swings must chain as blade combo 1 to 3. A forward swing follows after a
        // 1.5-second wait, and it must play attackBladeF.
        foreach (string move in new[] { "0", "0", "0", "1" })
        {
            if (move == "1") TestGame.Play("wait 1.5s");
            Duel.Face(7);
            // The move axis is set only around the button press and reset afterwards, so it does
            // not carry into the next swing.
            TestGame.Play($"axis {P1} MoveZ {move}; wait 3; press {P1} UseWeaponRight; axis {P1} MoveZ 0");
            // The clip is read right after the press, so it names the attack that input started.
            states.Add(Duel.State(1));
            // Thirty frames are stepped one at a time so that a short stagger or knockback clip on
            // P2 is caught between checks.
            for (int f = 0; f < 30; f++)
            {
                EngineHost.Step();
                staggered |= Duel.State(2) == "stagger" || Duel.State(2) == "knockback";
            }
            health.Add(Match.Health(2));
        }

        Assert.Equal(new[] { "attackBlade1", "attackBlade2", "attackBlade3", "attackBladeF" }, states);
        // health holds the starting value plus one reading per swing, five in all, and each must
        // be lower than the one before.
        for (int i = 1; i < health.Count; i++) Assert.True(health[i] < health[i - 1], string.Join(" ", health));
        Assert.True(staggered);
    }

    [Fact]
    public void GunsHitTheTargetAndSpendAmmo()
    {
        Duel.Start(new[] { "Weapon_Rifle", "Weapon_Shotgun", null, null }, Unarmed);
        // Pressing the empty shoulder and back slots must not log an exception.
        TestGame.Play($"press {P1} UseWeaponShoulder; press {P1} UseWeaponBack");
        Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
        float hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeft; wait 1s");
        Assert.True(Match.Health(2) < hp);
        // One rifle shot leaves 5 rounds; a later test sees the rifle refill to 6 on reload.
        Assert.Equal(5, Duel.Arm(1, Left).Get<WeaponAmmunition>().ammoLeft);
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponRight; wait 1s");
        Assert.True(Match.Health(2) < hp);
        Assert.Equal(3, Duel.Arm(1, Right).Get<WeaponAmmunition>().ammoLeft);
        // With the rifle emptied, AI_HasAnyAmmoLeft is still true because the shotgun on the right
        // has ammo.
        Duel.Arm(1, Left).Get<WeaponAmmunition>().ammoLeft = 0;
        Assert.True(Match.Mech(1).GetComponent<PlayerWeapon>().AI_HasAnyAmmoLeft());

        Duel.Start(new[] { "Weapon_AutoRifle", "Weapon_Autogun", null, null }, Unarmed);
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeft; wait 0.2s");
        // 0.2 seconds after one press, the auto rifle shows a single round spent.
        Assert.Equal(29, Duel.Arm(1, Left).Get<WeaponAmmunition>().ammoLeft);
        TestGame.Play("wait 1s");
        Assert.True(Match.Health(2) < hp);
        hp = Match.Health(2);
        TestGame.Play($"hold {P1} UseWeaponRight; wait 1.5s; release {P1} UseWeaponRight; wait 1s");
        Assert.True(Match.Health(2) < hp);
        // Holding the autogun for 1.5 seconds fires a burst. The 50–58 range leaves room for frame
        // timing in how many rounds it spent.
        Assert.InRange(Duel.Arm(1, Right).Get<WeaponAmmunition>().ammoLeft, 50, 58);
    }

    [Fact]
    public void HomingMissilesFollowAStrafingTargetAndTheLauncherFiresOnEveryPress()
    {
        Duel.Start(new[] { null, null, "Weapon_AutoMissile", null }, Unarmed);
        float hp = Match.Health(2), x = Match.Mech(2).transform.position.x;
        // P2 strafes along X while P1 holds the shoulder trigger, so the target moves more than 10
        // units and the missiles must still reach it.
        TestGame.Play($"axis {P2} MoveX 1; hold {P1} UseWeaponShoulder; wait 1.2s; release {P1} UseWeaponShoulder; wait 2s; axis {P2} MoveX 0");
        Assert.True(Math.Abs(Match.Mech(2).transform.position.x - x) > 10);
        Assert.True(Match.Health(2) < hp);

        Duel.Start(new[] { null, null, "Weapon_MissileLauncher", null }, Unarmed);
        // Two separate presses leave the launcher with 0 rounds.
        TestGame.Play($"press {P1} UseWeaponShoulder; wait 1s; press {P1} UseWeaponShoulder; wait 1s");
        Assert.Equal(0, Duel.Arm(1, PlayerWeapon.ActiveWeapon.Shoulder).Get<WeaponAmmunition>().ammoLeft);
    }

    [Fact]
    public void BeamsHitInstantlyTheMegaLaserStopsOnReleaseAndOverheatAndTheRailgunRecharges()
    {
        Duel.Start(new[] { null, "Weapon_BeamPistol", null, "Weapon_MegaLaser" }, Unarmed);
        float hp = Match.Health(2);
        TestGame.Play($"hold {P1} UseWeaponRight; wait 1s; release {P1} UseWeaponRight; wait 0.5s");
        Assert.True(Match.Health(2) < hp);
        // After the LockOn and Boost presses, the beam pistol fires with no lock target. Another
        // LockOn press follows before the laser checks.
        TestGame.Play($"press {P1} LockOn; press {P1} Boost; wait 1s; hold {P1} UseWeaponRight; wait 1s; release {P1} UseWeaponRight");
        Assert.Null(Duel.Arm(1, Right).Get<WeaponLogic>().lockTarget);
        TestGame.Play($"press {P1} LockOn; wait 0.5s");
        WeaponLogicMegaLaser laser = Duel.Arm(1, Back).Get<WeaponLogicMegaLaser>();
        // Holds of 1, 3 and 1 seconds. The laser is still firing after a 1-second hold but has
        // stopped during a 3-second hold, so isFiring must equal held < 2.
        foreach (float held in new[] { 1f, 3f, 1f })
        {
            hp = Match.Health(2);
            TestGame.Play($"hold {P1} UseWeaponBack; wait {held}s");
            Assert.True(Match.Health(2) < hp);
            Assert.Equal(held < 2, laser.isFiring);
            // After release, a further 2 seconds must do no damage, showing the beam stopped.
            TestGame.Play($"release {P1} UseWeaponBack; wait 1s");
            hp = Match.Health(2);
            TestGame.Play("wait 2s");
            Assert.Equal(hp, Match.Health(2));
            // Right after the long hold, holding again for a second does no damage. The next
            // pass's 1-second hold must then hurt again, so the lockout ends within that time.
            if (held > 2)
            {
                TestGame.Play($"hold {P1} UseWeaponBack; wait 1s; release {P1} UseWeaponBack; wait 1s");
                Assert.Equal(hp, Match.Health(2));
            }
        }

        Duel.Start(new[] { null, null, null, "Weapon_Railgun" }, Unarmed);
        float z = Match.Mech(1).transform.position.z;
        // Each 1-second charged shot must do at least 100 damage, with 3.5 seconds between shots.
        // P1 ends more than 1 unit lower on z than where it started.
        for (int shot = 0; shot < 2; shot++)
        {
            hp = Match.Health(2);
            TestGame.Play($"hold {P1} UseWeaponBack; wait 1s; release {P1} UseWeaponBack; wait 3.5s");
            Assert.True(hp - Match.Health(2) >= 100);
        }
        Assert.True(Match.Mech(1).transform.position.z < z - 1);
    }

    [Fact]
    public void ShieldBlockReducesDamageAndParryNegatesIt()
    {
        Duel.Start(new[] { null, "Weapon_Blade", null, null }, new[] { "Weapon_Shield", "Weapon_Blade", null, null });
        WeaponDurability durability = Duel.Arm(2, Left).Get<WeaponDurability>();
        Duel.Face(7);
        float hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponRight; wait 1s");
        // open is the damage of one unblocked blade hit. With P2 holding the shield, the same hit
        // must do more than 0.01 and at most half of open, and the shield loses durability.
        float open = hp - Match.Health(2);

        Duel.Face(7);
        TestGame.Play($"hold {P2} UseWeaponLeft; wait 1s");
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponRight; wait 1s; release {P2} UseWeaponLeft; wait 0.5s");
        float blocked = hp - Match.Health(2);
        Assert.InRange(blocked, 0.01f, open * 0.5f);
        Assert.True(durability.Current < durability.maxValue);

        Duel.Face(7);
        hp = Match.Health(2);
        // P2's right special is pressed just before P1's swing. Within a second P1 must enter
        // deflectParried, and P2's health must not change.
        TestGame.Play($"press {P2} UseWeaponRightSpecial; press {P1} UseWeaponRight");
        bool deflected = Duel.Seen(1, () => Duel.State(1) == "deflectParried");
        Assert.Equal(hp, Match.Health(2));
        Assert.True(deflected);
    }

    [Fact]
    public void TransformingAndChargeWeaponsSwitchModes()
    {
        Duel.Start(new[] { "Weapon_Switchblade", "Weapon_Pilebunker", null, null }, Unarmed);
        WeaponBase switchblade = Duel.Arm(1, Left), pile = Duel.Arm(1, Right);
        Duel.Face(7);
        // The left special switches the switchblade to Gun. One shot leaves 5 rounds in its own
        // gunAmmunition.
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 1s");
        Assert.Equal("Gun", Duel.Mode(switchblade));
        float hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeft; wait 1s");
        Assert.True(Match.Health(2) < hp);
        Assert.Equal(5, switchblade.Get<WeaponLogicSwitchblade>().gunAmmunition.ammoLeft);
        // The right special loads the pilebunker. The loaded punch does more than 100 damage and
        // returns the weapon to Punch.
        TestGame.Play($"press {P1} UseWeaponRightSpecial; wait 1s");
        Assert.Equal("Loaded", Duel.Mode(pile));
        Duel.Face(7);
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponRight; wait 1s");
        Assert.True(hp - Match.Health(2) > 100);
        Assert.Equal("Punch", Duel.Mode(pile));

        Duel.Start(new[] { "Weapon_Boomerang", "Weapon_TimedBlade", null, null }, Unarmed);
        WeaponBase boomerang = Duel.Arm(1, Left), timed = Duel.Arm(1, Right);
        // The boomerang is thrown within a second, hits P2 placed 15 units away, and is Held again
        // 2 seconds later.
        Duel.Face(15);
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeftSpecial");
        Assert.True(Duel.Seen(1, () => Duel.Mode(boomerang) == "Thrown"));
        TestGame.Play("wait 2s");
        Assert.True(Match.Health(2) < hp);
        Assert.Equal("Held", Duel.Mode(boomerang));
        // The timed blade is Greatblade after one special and back to Blade after another special
        // 3 seconds later.
        TestGame.Play($"press {P1} UseWeaponRightSpecial; wait 1s");
        Assert.Equal("Greatblade", Duel.Mode(timed));
        TestGame.Play($"wait 3s; press {P1} UseWeaponRightSpecial; wait 1s");
        Assert.Equal("Blade", Duel.Mode(timed));

        Duel.Start(new[] { "Weapon_Dominus", "Weapon_Spinner", null, null }, Unarmed);
        WeaponLogicDominus dominus = Duel.Arm(1, Left).Get<WeaponLogicDominus>();
        WeaponLogicTieredSpinner spinner = Duel.Arm(1, Right).Get<WeaponLogicTieredSpinner>();
        Duel.Face(7);
        // A normal Dominus hit stores a charge. The special spends it on an attack that damages
        // P2.
        TestGame.Play($"press {P1} UseWeaponLeft; wait 1s");
        Assert.True(dominus.hasCharge);
        Duel.Face(7);
        hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 1s");
        Assert.True(Match.Health(2) < hp);
        Assert.False(dominus.hasCharge);
        // Two specials 0.6 seconds apart raise the spinner to Level2. After 4 more seconds its
        // level compares below Level2 in the enum order.
        TestGame.Play($"press {P1} UseWeaponRightSpecial; wait 0.6s; press {P1} UseWeaponRightSpecial; wait 0.6s");
        Assert.Equal(WeaponLogicTieredSpinner.SpinLevel.Level2, spinner.spinLevel);
        TestGame.Play("wait 4s");
        Assert.True(spinner.spinLevel < WeaponLogicTieredSpinner.SpinLevel.Level2);
    }

    [Fact]
    public void AmmoReloadsAndRechargesTheBoosterLiftsAndPassivesAddBonuses()
    {
        Duel.Start(new[] { "Weapon_Rifle", "Weapon_AutoRifle", null, "Weapon_Booster", "Internal_Armor" }, Unarmed);
        // P1's extras, a booster and an armor internal, leave it with 200 more max health than P2.
        // Its max boost is P2's × 1.2 rounded down, so a base of 250 would give 300.
        Assert.Equal(Match.Mech(2).GetComponent<PlayerHealth>().maxValue + 200, Match.Mech(1).GetComponent<PlayerHealth>().maxValue);
        Assert.Equal(Mathf.Floor(Match.Mech(2).GetComponent<PlayerBoost>().maxValue * 1.2f), Match.Mech(1).GetComponent<PlayerBoost>().maxValue);

        WeaponAmmunition rifle = Duel.Arm(1, Left).Get<WeaponAmmunition>(), autoRifle = Duel.Arm(1, Right).Get<WeaponAmmunition>();
        // Two shots leave 4, and a reload with the left special refills to 6.
        TestGame.Play($"press {P1} UseWeaponLeft; wait 1s; press {P1} UseWeaponLeft; wait 1s");
        Assert.Equal(4, rifle.ammoLeft);
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 1.2s");
        Assert.Equal(6, rifle.ammoLeft);
        // The auto rifle shows 29 shortly after a shot and 30 half a second later, so it refills
        // without a reload.
        TestGame.Play($"press {P1} UseWeaponRight; wait 0.2s");
        Assert.Equal(29, autoRifle.ammoLeft);
        TestGame.Play("wait 0.5s");
        Assert.Equal(30, autoRifle.ammoLeft);

        WeaponAmmunition booster = Duel.Arm(1, Back).Get<WeaponAmmunition>();
        float y = Match.Mech(1).transform.position.y;
        // One booster press lifts P1 more than 2 units within a second and leaves 2 charges. Two
        // seconds later it has 3 again.
        TestGame.Play($"press {P1} UseWeaponBack");
        Assert.True(Duel.Seen(1, () => Match.Mech(1).transform.position.y > y + 2));
        Assert.Equal(2, booster.ammoLeft);
        TestGame.Play("wait 2s");
        Assert.Equal(3, booster.ammoLeft);
    }

    [Fact]
    public void WrongWeaponIdsFallBackToTheDefaultBotsWeaponOfTheirSlot()
    {
        TestGame.Start("SceneTitle");
        JSONClass json = new JSONClass();
        json.Add("left", new JSONData(Duel.Weapon("Weapon_AutoRifle").id));
        // Right gets an id no weapon has, shoulder a blade and back the shoulder missile. Each of
        // these is replaced by the default bot's weapon for that slot, while the valid left id is
        // kept.
        json.Add("right", new JSONData(9999));
        json.Add("shoulder", new JSONData(Duel.Weapon("Weapon_Blade").id));
        json.Add("back", new JSONData(Duel.Weapon("Weapon_AutoMissile").id));
        MechProfileWeapon weapons = MechProfileWeapon.FromJsonObject(json);
        MechProfilePreset bot = Data.Instance.MechPresets.defaultBot;
        Assert.Same(Duel.Weapon("Weapon_AutoRifle"), weapons.left);
        Assert.Same(bot.rightWeapon, weapons.right);
        Assert.Same(bot.shoulderWeapon, weapons.shoulder);
        Assert.Same(bot.backWeapon, weapons.back);
        Assert.NotSame(weapons.left, weapons.right);
    }

    [Fact]
    public void PowerGuardTakesNoDamageBlockedHitsBreakTheGuardAndTheShieldBashes()
    {
        Duel.Start(new[] { null, "Weapon_Blade", null, null }, new[] { "Weapon_Shield", null, null, null });
        WeaponDurability durability = Duel.Arm(2, Left).Get<WeaponDurability>();
        Duel.Face(7);
        float hp = Match.Health(2);
        // Blocking 0.25 seconds before the hit counts as a power guard. P1 is deflected, P2 takes
        // no damage and durability stays at its maximum.
        TestGame.Play($"hold {P2} UseWeaponLeft; wait 0.25s; press {P1} UseWeaponRight");
        Assert.True(Duel.Seen(0.5f, () => Duel.Arm(2, Left).Get<WeaponBlocking>().isPowerGuarding && Duel.State(1) == "deflectBlocked"));
        Assert.Equal(hp, Match.Health(2));
        Assert.Equal(durability.maxValue, durability.Current);

        // Up to four more blocked hits, stopping once guardBreak is set. A break must also end
        // blocking.
        for (int i = 0; i < 4 && !durability.guardBreak; i++)
        {
            Duel.Face(7);
            TestGame.Play($"wait 1s; press {P1} UseWeaponRight; wait 0.5s");
        }
        Assert.True(durability.guardBreak);
        Assert.False(Duel.Arm(2, Left).Get<WeaponBlocking>().isBlocking);
        TestGame.Play($"release {P2} UseWeaponLeft; wait 2s");

        Duel.Face(7);
        hp = Match.Health(1);
        // After recovering, P2's shield special bashes P1 for damage.
        TestGame.Play($"press {P2} UseWeaponLeftSpecial; wait 1s");
        Assert.True(Match.Health(1) < hp);
    }

    [Fact]
    public void AnEmptyGunStaysSilentUntilReloaded()
    {
        Duel.Start(new[] { "Weapon_Rifle", null, null, null }, Unarmed);
        WeaponAmmunition ammo = Duel.Arm(1, Left).Get<WeaponAmmunition>();
        // Six shots 0.6 seconds apart empty the rifle. Pressing while empty plays emptyRifle and
        // does no damage, and a reload followed by one shot leaves 5 and hits.
        for (int i = 0; i < 6; i++) TestGame.Play($"press {P1} UseWeaponLeft; wait 0.6s");
        Assert.True(ammo.Empty);
        TestGame.Play("wait 1s");
        float hp = Match.Health(2);
        TestGame.Play($"press {P1} UseWeaponLeft");
        Assert.Equal("emptyRifle", Duel.State(1));
        TestGame.Play("wait 1s");
        Assert.Equal(hp, Match.Health(2));
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 1.2s; press {P1} UseWeaponLeft; wait 1s");
        Assert.Equal(5, ammo.ammoLeft);
        Assert.True(Match.Health(2) < hp);
    }

    [Fact]
    public void ABoostOverloadRevertsTheSwitchbladeAndBlocksItsTransform()
    {
        Duel.Start(new[] { "Weapon_Switchblade", null, null, null }, Unarmed);
        WeaponBase switchblade = Duel.Arm(1, Left);
        PlayerBoost boost = Match.Mech(1).GetComponent<PlayerBoost>();
        // Transforming to Gun spends boost. Within 4 seconds boost overloads and the weapon
        // reverts to Blade.
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 1s");
        Assert.Equal("Gun", Duel.Mode(switchblade));
        Assert.True(boost.Current < boost.maxValue);
        Assert.True(Duel.Seen(4, () => boost.Overloaded && Duel.Mode(switchblade) == "Blade"));
        // While overloaded, the special leaves the switchblade as Blade. Three seconds later it
        // can switch to Gun again.
        TestGame.Play($"press {P1} UseWeaponLeftSpecial; wait 0.6s");
        Assert.True(boost.Overloaded);
        Assert.Equal("Blade", Duel.Mode(switchblade));
        TestGame.Play($"wait 3s; press {P1} UseWeaponLeftSpecial; wait 0.6s");
        Assert.Equal("Gun", Duel.Mode(switchblade));
    }
}
