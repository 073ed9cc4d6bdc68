/*
 * Plays short matches through scripted input and checks how a mech behaves: walking, boosting,
 * quick boosts, jumps, gestures, lock-on, damage, fatal knockback, computer opponents, handicaps
 * and boost overload. Most tests call Duel, which starts a fresh elimination match and returns
 * player 1's mech. They then drive it with TestGame.Play command strings for the keyboard player K
 * and read the mech's components to check the result. Match, TestGame and EngineHost hold the
 * running game, so every test starts its own match before it reads any state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MechTests
{
    /// <summary>
    /// Player id that the script commands use for keyboard input, as in "axis {K} MoveZ 1".
    /// </summary>
    const int K = Match.Keyboard;

    /// <summary>
    /// With no arguments two players join, both at ComputerLevel.None. Otherwise one player joins
    /// per array entry, so three entries give player 1 two opponents.
    /// </summary>
    static GameObject Duel(params ComputerLevel[] players)
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, players.Length > 0 ? players : new[] { ComputerLevel.None, ComputerLevel.None });
        Match.UntilPlaying();
        return Match.Mech(1);
    }

    [Fact]
    public void TheMechWalksBoostsDodgesJumpsAndGestures()
    {
        GameObject mech = Duel();
        PlayerBoost boost = mech.GetComponent<PlayerBoost>();
        Rigidbody body = mech.GetComponent<Rigidbody>();
        Vector3 start = mech.transform.position;
        // The stick is held forward for one second and then released, so the 20-unit z distance
        // comes from walking alone. Boost must still be full afterwards because walking does not
        // spend it.
        TestGame.Play($"axis {K} MoveZ 1; wait 1s; axis {K} MoveZ 0; wait 1s");
        Assert.True(mech.transform.position.z - start.z > 20);
        Assert.Equal(boost.maxValue, boost.Current);

        // Holding Boost for a second must lift the mech above y 10 and spend some boost.
        TestGame.Play($"hold {K} Boost; wait 1s");
        Assert.True(mech.GetComponent<PlayerMovement>().isBoosting);
        Assert.True(mech.transform.position.y > 10);
        Assert.True(boost.Current < boost.maxValue);
        // Three seconds without boost must be enough for the mech to land.
        TestGame.Play($"release {K} Boost; wait 3s");
        Assert.True(mech.GetComponent<PlayerPhysics>().grounded);

        // With MoveX held, one press of Boost is a sideways quick boost. Its speed must pass 60,
        // and the animator must be playing the "qb" clip.
        TestGame.Play($"axis {K} MoveX 1; wait 0.2s; press {K} Boost; wait 2");
        Assert.True(body.velocity.magnitude > 60);
        Assert.Equal("qb", mech.GetComponent<PlayerAnimation>().animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
        // With no direction held, the same press must send the mech upward faster than 60.
        TestGame.Play($"axis {K} MoveX 0; wait 2s; press {K} Boost; wait 2");
        Assert.True(body.velocity.y > 60);

        // The three-second wait lets the jump settle before the gesture. While the gesture plays,
        // its clip is current and blending is switched off.
        TestGame.Play($"wait 3s; press {K} Gesture");
        Gesture gesture = mech.GetComponent<PlayerMovement>().gesture;
        Assert.Equal(gesture.animationName, mech.GetComponent<PlayerAnimation>().animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.False(mech.GetComponent<PlayerAnimation>().canBlendAnimations);
    }

    [Fact]
    public void LockOnTogglesAndSwitchesBetweenVisibleEnemies()
    {
        // Three players give the mech two enemies to switch between, and the match starts with one
        // of them already locked.
        GameObject mech = Duel(ComputerLevel.None, ComputerLevel.None, ComputerLevel.None);
        PlayerMovement movement = mech.GetComponent<PlayerMovement>();
        Transform first = movement.lockTarget;
        Assert.NotNull(first);
        // A first press of LockOn clears the target, and a second press restores the same one.
        TestGame.Play($"press {K} LockOn");
        Assert.Null(movement.lockTarget);
        TestGame.Play($"press {K} LockOn; wait 0.5s");
        Assert.Equal(first, movement.lockTarget);

        TestGame.Play($"press {K} PrevTarget; wait 0.5s");
        // If PrevTarget leaves the lock on the first enemy, NextTarget is tried too, so the check
        // does not depend on the order the targets cycle in.
        if (movement.lockTarget == first) TestGame.Play($"press {K} NextTarget; wait 0.5s");
        Assert.NotEqual(first, movement.lockTarget);
        // The movement, weapon and reticule must all point at the same target after the switch.
        Assert.Equal(movement.lockTarget, mech.GetComponent<PlayerWeapon>().lockTarget);
        Assert.Equal(movement.lockTarget, mech.GetComponent<PlayerCamera>().playerGameCanvas.reticuleDisplay.Target);
    }

    [Fact]
    public void ShotsWearDownHealthAndAFatalHitKnocksTheMechAway()
    {
        GameObject mech = Duel();
        PlayerHealth target = Match.Mech(2).GetComponent<PlayerHealth>();
        TestGame.Play($"press {K} UseWeaponRight; wait 2s");
        Assert.True(target.Current < target.maxValue);

        GameObject p2 = Match.Mech(2);
        // The melee callback is called directly instead of through input, with a large value among
        // its arguments and a knockback of 100.
        mech.GetComponent<PlayerNetworkEngine>().OnMeleeAttackConnect(p2, 0, 100000, 0, new WeaponDamage.Damage { knockback = 100 }, false);
        EngineHost.Run(5);
        Assert.False(target.Alive);
        Assert.True(target.GetComponent<PlayerAnimation>().isDead);
        Assert.True(target.GetComponent<PlayerMovement>().deathFX.isPlaying);
        // The dead mech must be flying along +z faster than 100, which the knockback causes.
        Assert.True(target.GetComponent<Rigidbody>().velocity.z > 100);
    }

    [Fact]
    public void ComputerOpponentsPlayAtEachLevel()
    {
        foreach (ComputerLevel level in new[] { ComputerLevel.Casual, ComputerLevel.Easy, ComputerLevel.Normal, ComputerLevel.Hard, ComputerLevel.Insane })
        {
            // Each level gets a new duel in which player 2 is the computer at that level.
            Duel(ComputerLevel.None, level);
            BaseAI ai = Match.Mech(2).GetComponent<BaseAI>();
            // The AI must take its delayBeforeActions from the aiReference entry for its level.
            Assert.Equal(GameMain.Players.aiReference.GetActiveAIType(level).delayBeforeActions, ai.activeAIType.delayBeforeActions);
            Vector3 start = Match.Mech(2).transform.position;
            EngineHost.RunSeconds(15);
            // After 15 seconds the computer counts as active if player 1 has lost health or if the
            // computer mech has moved more than 10 units. The failure message names the level.
            Assert.True(Match.Health(1) < Match.Mech(1).GetComponent<PlayerHealth>().maxValue || Vector3.Distance(start, Match.Mech(2).transform.position) > 10, level + " did nothing");
        }
    }

    [Fact]
    public void AComputerShotAtWithTheRifleAndMissilesReacts()
    {
        Duel(ComputerLevel.None, ComputerLevel.Casual);
        BaseAI ai = Match.Mech(2).GetComponent<BaseAI>();
        float hp = Match.Health(2);
        foreach (string weapon in new[] { "UseWeaponRight", "UseWeaponShoulder" })
        {
            // Each shot waits until the AI can react, and then waits for canReact to drop, which
            // shows the AI responded before the next weapon fires.
            Match.Until(() => ai.canReact, 3);
            TestGame.Play($"press {K} {weapon}");
            Match.Until(() => !ai.canReact, 3);
        }
        TestGame.Play("wait 1s");
        Assert.True(Match.Health(2) < hp);
    }

    [Fact]
    public void CustomGameHandicapsReachTheSpawnedMech()
    {
        // This Match.Start overload takes a callback that edits the session before the mechs
        // spawn.
        Match.Start("MapProvingGround", GameMode.Elimination, 0, s =>
        {
            // Player 2 gets player 1's mech profile, so any difference between the two mechs comes
            // only from player 1's advanced settings.
            s.SetMechProfile(2, s.GetMechProfile(1));
            AdvancedSetting handicap = s.GetAdvancedSetting(1);
            handicap.healthMultiplier = 2;
            handicap.boostMultiplier = 0.5f;
            handicap.scaleMultiplier = 1.5f;
        }, ComputerLevel.None, ComputerLevel.None);
        Match.UntilPlaying();
        GameObject p1 = Match.Mech(1), p2 = Match.Mech(2);
        // The multipliers show up directly: twice the health, half the boost and a 1.5 scale on
        // the mech model. Health also starts at the raised maximum.
        Assert.Equal(2 * p2.GetComponent<PlayerHealth>().maxValue, p1.GetComponent<PlayerHealth>().maxValue);
        Assert.Equal(p1.GetComponent<PlayerHealth>().maxValue, p1.GetComponent<PlayerHealth>().Current);
        Assert.Equal(0.5f * p2.GetComponent<PlayerBoost>().maxValue, p1.GetComponent<PlayerBoost>().maxValue);
        Assert.Equal(Vector3.one * 1.5f, p1.GetComponent<PlayerNetwork>().mechObject.transform.localScale);
    }

    [Fact]
    public void ADrainedBoostOverloadsUntilItRecovers()
    {
        GameObject mech = Duel();
        PlayerBoost boost = mech.GetComponent<PlayerBoost>();
        TestGame.Play($"hold {K} Boost");
        // Holding Boost until it overloads drains it fully. While overloaded, boosting is refused
        // even though the button is still held.
        Match.Until(() => boost.Overloaded, 10);
        Assert.False(boost.CanBoost);
        Assert.False(mech.GetComponent<PlayerMovement>().isBoosting);
        TestGame.Play($"release {K} Boost; wait 1s");
        // The overload lasts past release and past one more second, then clears within the next
        // wait and leaves boost full.
        Assert.True(boost.Overloaded);
        Match.Until(() => !boost.Overloaded, 3);
        Assert.Equal(boost.maxValue, boost.Current);
    }
}
