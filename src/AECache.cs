/*
 * Holds a flat set of stateless static predicates that share one signature: a Tile, three BaseUnit
 * values and an Int32 in, a bool out, so any of them can be called wherever that shape is
 * expected. Most test the unit g against the unit b: the same reference or not, same or different
 * team, alive or dead, immortal, neutral, of a given unit type, or in a health-percentage band. A
 * few inspect the tile a (walkability, its EntranceUnit and the units it holds), compare g with r,
 * or branch on w. The only outside state read is GameController.Instance.CurrentTeam, so those
 * methods depend on the team the controller currently reports. Guards of the form g != null && ...
 * give false for a null g, so negated guards give true; health reads treat a null g as 0 percent
 * and identifier reads treat it as an empty string.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class AECache
{
    /// <summary>
    /// True for a living VictoryUnit on a team other than b's; the is test already rejects a null g
    /// before any member is read.
    /// </summary>
    public static bool cd7c66eb9bd2ec57eea448876318ea3cb(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        // Locals set to true are only compared with ==, and locals set to default(bool) only form
        // the false branch of a ternary, so across this class neither changes the underlying
        // condition.
        bool @as = true;
        return (g is VictoryUnit && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive == @as);
    }

    /// <summary>
    /// Returns true for any input and ignores every parameter.
    /// </summary>
    public static bool c9d4c1b3257170f330595998d6f3bfdae(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (true);
    }

    /// <summary>
    /// Parses as (b == g) == true, so it holds exactly when b and g are the same reference,
    /// including when both are null.
    /// </summary>
    public static bool c94bb3b37e49f9a9043c9688954cfd892(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool x = true;
        return (b == g == x);
    }

    /// <summary>
    /// Returns false for any input.
    /// </summary>
    public static bool cd31fd18571a133e1b145ac6106d0f669(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (false);
    }

    /// <summary>
    /// Self test that also needs b to be null or off the current team; when b is null,
    /// short-circuiting means GameController is never read.
    /// </summary>
    public static bool cf3ec8bba294bdf9a870fb7fd8b4897f9(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (b == null || b.team != GameController.Instance.CurrentTeam));
    }

    /// <summary>
    /// Plain reference-equality self test.
    /// </summary>
    public static bool cbda31d80cd39ccbdd4df605311fb6066(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g);
    }

    /// <summary>
    /// Self test for a dead g; a null g fails because IsDead is never read.
    /// </summary>
    public static bool c5727b9f5c5018bfbf25ae9e1a8cf9ede(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (g != null && g.IsDead));
    }

    /// <summary>
    /// This and the next three methods split the self case into health bands from
    /// CurrentHealthPercents, with null read as 0: 100 or more here, then above 50 and below 100,
    /// then above 25 up to 50, then 25 or less. For example, 51 lands in the second band, 50 in the
    /// third and 25 in the fourth.
    /// </summary>
    public static bool ce73fd140490a48d742ee308528e1ab0b(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && !((g == null ? 0 : g.CurrentHealthPercents) < 100));
    }

    public static bool cff6b22a623b5f8f61b94742d60d4d232(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (g == null ? 0 : g.CurrentHealthPercents) < 100 && (g == null ? 0 : g.CurrentHealthPercents) > 50);
    }

    public static bool c89e81ace7ff6c89d4b70803ff6682d0d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (g == null ? 0 : g.CurrentHealthPercents) <= 50 && (g == null ? 0 : g.CurrentHealthPercents) > 25);
    }

    /// <summary>
    /// With both b and g null, b == g holds and health reads 0, so this band returns true while the
    /// other three return false.
    /// </summary>
    public static bool c803332b790dd9b696addfa2dacdc96ac(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && !((g == null ? 0 : g.CurrentHealthPercents) > 25));
    }

    /// <summary>
    /// Ally Character of b, alive or dead.
    /// </summary>
    public static bool c25af677323c4ee0d1df43f84d40dfc5f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (g is Character && g != null && g.isSameTeam(b) == z);
    }

    /// <summary>
    /// Living, wounded ally: a Character on b's team with health below 100.
    /// </summary>
    public static bool c9b813dcb2803ba5d99cb8fca2bfe8461(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((g is Character && g != null && g.isSameTeam(b) && g != null && g.IsAlive && (g == null ? 0 : g.CurrentHealthPercents) < 100 ? true : @as));
    }

    public static bool c254495ef6298cbab222d0ad9549a43c7(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return (g is Character && g != null && g.isSameTeam(b) && g != null && g.IsAlive == @as);
    }

    /// <summary>
    /// True when b is on the current team; a null b gives false without reading the controller.
    /// </summary>
    public static bool ca6867876e18257dd16b8cfae1d94c0c9(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b != null && b.team == GameController.Instance.CurrentTeam);
    }

    /// <summary>
    /// Wounded, living, upgradable ally Character; operands run left to right, so canBeUpgraded is
    /// read before health, life or team.
    /// </summary>
    public static bool cf00079c70c99587acc8bf18d5b8689e0(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((g is Character && g != null && g.canBeUpgraded && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsAlive && g != null && g.isSameTeam(b) ? true : @as));
    }

    /// <summary>
    /// Inverted ternary: false when g is b or when g is not a living ally of b, true otherwise, so
    /// it picks living allies other than b itself.
    /// </summary>
    public static bool c4b43ebd68107ebb08d6ac44dd4c7e4ea(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((b == g || !(g != null && g.IsAlive && g != null && g.isSameTeam(b))) ? y : true);
    }

    /// <summary>
    /// Living unit on b's team of any type, since no type test is made.
    /// </summary>
    public static bool c5ec23cc398467c34496ff53c5be9614c(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g != null && g.IsAlive && g != null && g.isSameTeam(b));
    }

    /// <summary>
    /// Compares g's identifier with the string ac.lk returns for that argument; a null g is
    /// compared as string.Empty.
    /// </summary>
    public static bool c7f17be94d1eb2f3104bbd1b5c983fdd5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g == null ? string.Empty : g.identifier) == ac.lk(1168674917));
    }

    /// <summary>
    /// Returns true for any input.
    /// </summary>
    public static bool ca33043349290bef12eb5e169d0144c84(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (true);
    }

    /// <summary>
    /// Living, non-immortal g; a null g passes the negated immortal guard but fails the IsAlive
    /// part.
    /// </summary>
    public static bool c9d4f6ab2ef1a1fae4011e70b95fd0028(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (!(g != null && g.IsImmortal) && (g != null && g.IsAlive));
    }

    /// <summary>
    /// Needs g to differ from b and its identifier to equal either of two ac.lk results.
    /// </summary>
    public static bool c45aa400863a018fb6d9689eb6fd19033(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b != g && ((g == null ? string.Empty : g.identifier) == ac.lk(1168674935) || (g == null ? string.Empty : g.identifier) == ac.lk(1168674880)));
    }

    /// <summary>
    /// Enemy, non-immortal BaseCharacter, accepted only while b is off the current team; a null b
    /// passes that last clause because the inner guard is false before it is negated.
    /// </summary>
    public static bool c778b0301e00cf18796067d1b5e7be7da(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is BaseCharacter && !(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && !(b != null && b.team == GameController.Instance.CurrentTeam)
            ? true
            : false));
    }

    /// <summary>
    /// Enemy, non-immortal BaseCharacter with no current-team clause and no alive check, so dead
    /// enemies pass too.
    /// </summary>
    public static bool cd942b66acb5a4a99384672ea36dac66f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return (g is BaseCharacter && !(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) == @as);
    }

    /// <summary>
    /// Ally Character below 100 health; IsAlive is not checked, so a dead ally with low health
    /// passes.
    /// </summary>
    public static bool c7820da146860706c6fc3f7207bd7b515(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100);
    }

    /// <summary>
    /// Living ally Character with health below 100.
    /// </summary>
    public static bool c4f323a0da7a4be95c3ddbaab2063c3da(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool by = true;
        return (g is Character && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsAlive == by);
    }

    /// <summary>
    /// Living ally that is a VictoryUnit or a Character; the parentheses group the two type tests
    /// before the team and alive checks.
    /// </summary>
    public static bool ce93634daccc96177e518f159ca763e8d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return ((g is VictoryUnit || g is Character) && g != null && g.isSameTeam(b) && g != null && g.IsAlive == @as);
    }

    /// <summary>
    /// True for a null b or a b on any team other than the current one.
    /// </summary>
    public static bool c682b85ec52d3cf670bb4ccca39d0bba4(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (!(b != null && b.team == GameController.Instance.CurrentTeam));
    }

    /// <summary>
    /// Living, non-immortal enemy BaseCharacter.
    /// </summary>
    public static bool cf4689f2f06b86094b367a4a45e839a85(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is BaseCharacter && !(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive
            ? true
            : false));
    }

    public static bool cca9ff85751847af30228575982252da5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character && g != null && g.isSameTeam(b) && g != null && g.IsAlive);
    }

    /// <summary>
    /// Self test for a living b on the current team; all three must hold.
    /// </summary>
    public static bool c7c3d9d4b7c0b4388fd92426c3c8e1f6d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((b == g && (g != null && g.IsAlive) && (b != null && b.team == GameController.Instance.CurrentTeam) ? true : y));
    }

    /// <summary>
    /// Self test for a living g.
    /// </summary>
    public static bool c4bcae1b74b369424144b842a73a0f93f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (g != null && g.IsAlive));
    }

    /// <summary>
    /// Dead ally Character.
    /// </summary>
    public static bool c58951ca25d06d91c0d78e800385ba987(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character && g != null && g.isSameTeam(b) && g != null && g.IsDead);
    }

    /// <summary>
    /// The tile must be walkable, its EntranceUnit absent or not hostile to b, and g null or not
    /// alive.
    /// </summary>
    public static bool c920e332b9abc1a6de311cd3c12929ca2(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((a.IsWalkable && !(a.EntranceUnit != null && a.EntranceUnit.isDifferentTeam(b)) && !(g != null && g.IsAlive) ? true : y));
    }

    /// <summary>
    /// Living, non-immortal enemy of any unit type.
    /// </summary>
    public static bool c94a1538d8a1afbcde7a0873606bd4955(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive ? true : z));
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this reads walkable or (g non-null and on b's team); a
    /// walkable tile passes whatever g is.
    /// </summary>
    public static bool c9905ea28241f288686b16b1c09387192(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (a.IsWalkable || g != null && g.isSameTeam(b));
    }

    /// <summary>
    /// Needs an EntranceUnit hostile to b on the tile and a dead enemy Character as g.
    /// </summary>
    public static bool c580793741607663970aed6894464f1a9(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((a.EntranceUnit != null && a.EntranceUnit.isDifferentTeam(b) && g is Character && g != null && g != null && g.isDifferentTeam(b) && g != null && g.IsDead ? true : z));
    }

    public static bool c7490a556029b626156b210a93e09d15f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && (b != null && b.team == GameController.Instance.CurrentTeam));
    }

    /// <summary>
    /// This method and the next split allies on Teleporter: here Characters that are not
    /// Teleporters, next any Teleporter ally, Character or not.
    /// </summary>
    public static bool c1f7c29361fb980ddd7933a79748e0e20(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character && !(g is Teleporter) && g != null && g.isSameTeam(b));
    }

    public static bool c814c8a13caa1883659c8c65ea6cd86de(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g != null && g.isSameTeam(b) && g is Teleporter);
    }

    /// <summary>
    /// Ally Character, alive or dead.
    /// </summary>
    public static bool c523c26cd194ca056c0b6417c2722894f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character && g != null && g.isSameTeam(b));
    }

    /// <summary>
    /// Non-null g on a different team from b; type and life are not checked.
    /// </summary>
    public static bool cb4c20ac177df1ecbaa6b8e8b7cd5f3d3(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g != null && g.isDifferentTeam(b));
    }

    /// <summary>
    /// Dead enemy Character.
    /// </summary>
    public static bool cb9c506c732b7151e1ea0b830d434aeb7(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((g is Character && g != null && g.isDifferentTeam(b) && g != null && g.IsDead ? true : y));
    }

    /// <summary>
    /// This method and the next split living, non-immortal enemies on VictoryUnit: here it is
    /// excluded, next it is required.
    /// </summary>
    public static bool c5040de912fc8a01833ef26c640089baa(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((!(g != null && g.IsImmortal) && !(g is VictoryUnit) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive ? true : z));
    }

    public static bool c0c3eb737bd698dce284a68259fa73f50(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((!(g != null && g.IsImmortal) && g is VictoryUnit && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive ? true : z));
    }

    /// <summary>
    /// This method and the next split the living, non-immortal enemy test on w: above 1 here,
    /// exactly 1 next; a w of 0 or less passes neither.
    /// </summary>
    public static bool c2116bf274180932e924c2c7ae7f02f6d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && w > 1 ? true : @as));
    }

    public static bool c31c70d6279a66a0a90b2e53bc593ac35(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && w == 1 ? true : @as));
    }

    /// <summary>
    /// Non-immortal enemy BaseCharacter, alive or dead.
    /// </summary>
    public static bool c062569d7f0ec8b367cedbd1af6f3bec5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((g is BaseCharacter && !(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) ? true : y));
    }

    /// <summary>
    /// Dead, non-immortal enemy of any type.
    /// </summary>
    public static bool ca079de9ab1c613e19bbe4005c3bd7fc5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsDead ? true : z));
    }

    /// <summary>
    /// Living enemy Character.
    /// </summary>
    public static bool cf80f39a77cb2a1f194034e702fa451ab(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((g is Character && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive ? true : y));
    }

    /// <summary>
    /// Enemy Character, alive or dead; the next method runs the same test.
    /// </summary>
    public static bool c791aaaddc8521b3be71a1e0494a8a645(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (g is Character && g != null && g.isDifferentTeam(b) == z);
    }

    public static bool c22662f2f3ac86f1fe54e0b29e8b1ccf5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (g is Character && g != null && g.isDifferentTeam(b) == z);
    }

    /// <summary>
    /// Living, wounded, upgradable ally Character, tested in the order type, canBeUpgraded, team,
    /// health, life.
    /// </summary>
    public static bool cfd31e4f5fe9c99c2a29d48a3732a92c5(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((g is Character && g != null && g.canBeUpgraded && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsAlive
            ? true
            : @as));
    }

    /// <summary>
    /// Adds b != g to the upgradable wounded-ally test, so b cannot pick itself.
    /// </summary>
    public static bool cee9c268a07d0da6dac70dbb294d4634c(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is Character && g != null && g.canBeUpgraded && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsAlive && b != g
            ? true
            : false));
    }

    /// <summary>
    /// Ally Character other than b that is either dead and the same reference as a non-null r, or
    /// alive below 100 health. For example, a dead ally passes only when r is that ally, and a
    /// living ally at 100 fails.
    /// </summary>
    public static bool ccd2282316ab3e5fe43706c7bc3db275c(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is Character && g != null && g.isSameTeam(b) && (g != null && g.IsDead && r != null && g == r || g != null && g.IsAlive && (g == null ? 0 : g.CurrentHealthPercents) < 100) && b != g
            ? true
            : false));
    }

    /// <summary>
    /// If the tile holds any unit matching BaseUnit.IsNotEmpty or has an EntranceUnit hostile to b,
    /// the tile must be walkable with no hostile entrance and g neither alive nor on b's team;
    /// otherwise the result is true. So a hostile entrance unit gives false, and a tile with
    /// neither condition gives true.
    /// </summary>
    public static bool cd38aef7e55984e499038d679640f8f62(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((a.GetUnits(BaseUnit.IsNotEmpty).Count != 0 || a.EntranceUnit != null && a.EntranceUnit.isDifferentTeam(b))
            ? ((a.IsWalkable && !(a.EntranceUnit != null && a.EntranceUnit.isDifferentTeam(b)) && !(g != null && g.IsAlive)) && !(g != null && g.isSameTeam(b)))
            : true);
    }

    /// <summary>
    /// Dead Character as g while the tile has no EntranceUnit hostile to b; g's team is not
    /// checked.
    /// </summary>
    public static bool c13b3af541442f4b14747d732caf5c4c2(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is Character && g != null && g.IsDead && !(a.EntranceUnit != null && a.EntranceUnit.isDifferentTeam(b)) ? true : false));
    }

    /// <summary>
    /// Self test for a dead g, with IsDead compared to a true local.
    /// </summary>
    public static bool cd8f104c8a287b2a59c82248f8c7aa825(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (b == g && (g != null && g.IsDead) == z);
    }

    /// <summary>
    /// Living enemy Character.
    /// </summary>
    public static bool c1fb97f881358e9ae75c2a7717bfbf92c(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return (g is Character && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive == @as);
    }

    /// <summary>
    /// Dead ally Character whose health reads below 100.
    /// </summary>
    public static bool c7b3280eec2ddecf0338459a4ba416246(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool by = true;
        return (g is Character && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsDead == by);
    }

    /// <summary>
    /// Same grouping as the earlier walkable-or-ally test: a walkable tile passes whatever g is.
    /// </summary>
    public static bool cdb6f69f5697b7425474f5a38c860470f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (a.IsWalkable || g != null && g.isSameTeam(b) == z);
    }

    /// <summary>
    /// Enemy, non-immortal BaseCharacter, alive or dead; team is tested before immortality.
    /// </summary>
    public static bool c564676dd0566a1fb1495830c803aadae(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((g is BaseCharacter && g != null && g.isDifferentTeam(b) && !(g != null && g.IsImmortal) ? true : z));
    }

    /// <summary>
    /// Dead enemy BaseCharacter.
    /// </summary>
    public static bool cd4a2dd150e7a9e56208efec47eaff65b(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool y = default(bool);
        return ((g is BaseCharacter && g != null && g.isDifferentTeam(b) && g != null && g.IsDead ? true : y));
    }

    /// <summary>
    /// Living, upgradable ally Character at 100 health or more; the next method runs the same test.
    /// </summary>
    public static bool c355ae23706978452ccb75453544ef5e1(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool by = default(bool);
        return ((g is Character && g != null && g.canBeUpgraded && g != null && g.isSameTeam(b) && g != null && g.IsAlive && (g == null ? 0 : g.CurrentHealthPercents) >= 100
            ? true
            : by));
    }

    public static bool c9132b0acb5785d2ec2525fb9436609b0(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool by = default(bool);
        return ((g is Character && g != null && g.canBeUpgraded && g != null && g.isSameTeam(b) && g != null && g.IsAlive && (g == null ? 0 : g.CurrentHealthPercents) >= 100
            ? true
            : by));
    }

    /// <summary>
    /// Living ally Character at 100 health or more, without the canBeUpgraded requirement.
    /// </summary>
    public static bool cdf8b12b3be3dd0a5376313c071ea1930(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((g is Character && g != null && g.isSameTeam(b) && g != null && g.IsAlive && (g == null ? 0 : g.CurrentHealthPercents) >= 100 ? true : @as));
    }

    /// <summary>
    /// Self test for health at 0 or below; a null g reads as 0, so null for both b and g returns
    /// true.
    /// </summary>
    public static bool c3a29b559f15fbf2148c06899b877769d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (b == g && !((g == null ? 0 : g.CurrentHealthPercents) > 0));
    }

    /// <summary>
    /// Living, wounded, upgradable ally Character, with IsAlive compared to a true local.
    /// </summary>
    public static bool c86e6f4afb97acce0692d51defe57f7dd(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @do = true;
        return ((g is Character && g != null && g.canBeUpgraded && g != null && g.isSameTeam(b) && (g == null ? 0 : g.CurrentHealthPercents) < 100 && g != null && g.IsAlive == @do
            ? true
            : false));
    }

    /// <summary>
    /// Dead ally Character.
    /// </summary>
    public static bool cc7bc0501f6de578401b05049cb140156(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return (g is Character && g != null && g.isSameTeam(b) && g != null && g.IsDead == @as);
    }

    /// <summary>
    /// Living enemy Character while a non-null b is also alive, excluding a g whose identifier
    /// equals the ac.lk result.
    /// </summary>
    public static bool ca36dcbda284401d8932a82caa71906be(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return ((g is Character && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && b != null && b.IsAlive && (g == null ? string.Empty : g.identifier) != ac.lk(1168674900)
            ? true
            : false));
    }

    /// <summary>
    /// Like the previous test but for any non-immortal enemy type, with its own ac.lk identifier
    /// exclusion.
    /// </summary>
    public static bool c7dd2f38a4b6debb04af7e5e5765aaf68(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @do = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && b != null && b.IsAlive && (g == null ? string.Empty : g.identifier) != ac.lk(1168674850) ? true : @do));
    }

    /// <summary>
    /// True unless g is non-null and isSameTeam(b) holds; a null g returns true.
    /// </summary>
    public static bool ca3c5737a57407d64950b732eebf9089e(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (!(g != null && g.isSameTeam(b)));
    }

    /// <summary>
    /// Living, non-immortal enemy in line with b: both units need tiles, and the absolute value of
    /// g.GetTile().GetAngle(b.GetTile()) must be a multiple of 60. For example, 120 or -60 pass,
    /// while 90 leaves 30 and fails.
    /// </summary>
    public static bool ca4b4810850a69d9c99424c138c0352fa(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && b != null && g != null && g.GetTile() != null && b.GetTile() != null &&
                 Mathf.Abs(g.GetTile().GetAngle(b.GetTile())) % 60 == 0
            ? true
            : @as));
    }

    /// <summary>
    /// g must be a Character or carry the identifier matching the ac.lk result, and must be an
    /// enemy of b other than b itself.
    /// </summary>
    public static bool c9f4b7f60857cfc2d42742aa39a948db1(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = default(bool);
        return ((g is Character || (g == null ? string.Empty : g.identifier) == ac.lk(1168674869)) && g != null && g.isDifferentTeam(b) && b != g
            ? true
            : z);
    }

    /// <summary>
    /// Adds a Character requirement and w above 1 to the in-line enemy test; with w of 1 the same
    /// aligned Character fails.
    /// </summary>
    public static bool cdf31adf37bb45be56c5a11a1f1853fdf(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = default(bool);
        return ((!(g != null && g.IsImmortal) && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive && g is Character && b != null && g != null && g.GetTile() != null && b.GetTile() != null && Mathf.Abs(g.GetTile().GetAngle(b.GetTile())) % 60 == 0 &&
                 w > 1
            ? true
            : @as));
    }

    /// <summary>
    /// Any BaseCharacter; a null g fails the is test.
    /// </summary>
    public static bool c6f1bbcaac96efbc69ca689c91300718d(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is BaseCharacter);
    }

    /// <summary>
    /// Living enemy BaseCharacter.
    /// </summary>
    public static bool c1b85f0be5a5e0b0a4bbdb503391cd6dd(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool @as = true;
        return (g is BaseCharacter && g != null && g.isDifferentTeam(b) && g != null && g.IsAlive == @as);
    }

    /// <summary>
    /// Non-neutral BaseCharacter; a null g passes the neutral clause but fails the type test.
    /// </summary>
    public static bool c4e486fb9c1bc8dffa0d18eb1eadff8a7(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (!(g != null && g.IsNeutral) && g is BaseCharacter);
    }

    /// <summary>
    /// Living Character on any team.
    /// </summary>
    public static bool c1c7ea578bd6975db116cee46c74aa9c3(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (g is Character && g != null && g.IsAlive == z);
    }

    /// <summary>
    /// Portal on a walkable tile; team and life are not checked.
    /// </summary>
    public static bool c77315142ebbc2fc3a8c6a6e60061b05b(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (a.IsWalkable && g is Portal);
    }

    public static bool c601a6b874f9c8eed9a4223ad227098d7(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is Character);
    }

    /// <summary>
    /// True for a null g or any g that is not neutral.
    /// </summary>
    public static bool cf1da4127487630d6d4e520fb2cd42226(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (!(g != null && g.IsNeutral));
    }

    /// <summary>
    /// Checks g's team against r rather than b: a VictoryUnit hostile to a non-null r.
    /// </summary>
    public static bool c93bad041d25d951048815b623f79a7f2(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        bool z = true;
        return (g is VictoryUnit && g != null && r != null && g.isDifferentTeam(r) == z);
    }

    /// <summary>
    /// VictoryUnit on b's team, alive or dead.
    /// </summary>
    public static bool c6c79bc27b6bb703de7e7badfc66eef1f(Tile a, BaseUnit b, BaseUnit g, BaseUnit r, Int32 w)
    {
        return (g is VictoryUnit && g != null && g.isSameTeam(b));
    }
}
