/// <summary>
/// Constant holder for the set-up screen's hashed names (prefs keys, child object names, invoked
/// method names, event and shader property names); each value is its own name.
/// </summary>
public static class AppConst
{
    /// <summary>
    /// Being const, each string is copied into the code that uses it when that code is compiled, so
    /// a changed value takes effect there only once that code is built again.
    /// </summary>
    public const string s0a006d9b475a0dc632684fdb7029f0fa = "s0a006d9b475a0dc632684fdb7029f0fa";
    public const string s1491c3fb7c2a8fc94b76380f489f40eb = "s1491c3fb7c2a8fc94b76380f489f40eb";
    public const string s34e5f0ae0e39c4234fccefaa72db426c = "s34e5f0ae0e39c4234fccefaa72db426c";
    public const string s3933173fd59b526bbd22a82d0d7e42ed = "s3933173fd59b526bbd22a82d0d7e42ed";
    public const string s4a5830ddc89eb77865ee671f0caeab9c = "s4a5830ddc89eb77865ee671f0caeab9c";
    public const string s6ccb77251ac301c84526005cfec5161c = "s6ccb77251ac301c84526005cfec5161c";
    /// <summary>
    /// A prefs key here is the string a value is stored under, so changing the string leaves
    /// anything saved under the old one unread, and an object or method found by name has to be
    /// renamed together with its constant.
    /// </summary>
    public const string s9068b9c8491c496328fcce3f975e7340 = "s9068b9c8491c496328fcce3f975e7340";
    public const string s92639f432332e81b12470f7f7a208bf4 = "s92639f432332e81b12470f7f7a208bf4";
    public const string s95f89449a07c864fc584c6e5b8ec4c8f = "s95f89449a07c864fc584c6e5b8ec4c8f";
    public const string sa4e4f36f8f409b96dc348f37c5c5e0ba = "sa4e4f36f8f409b96dc348f37c5c5e0ba";
    public const string sb618f167929a0b0ae013c7420e36b2d0 = "sb618f167929a0b0ae013c7420e36b2d0";
    public const string sc20dd23aed45f3d734e9f6cfac7e3ff6 = "sc20dd23aed45f3d734e9f6cfac7e3ff6";
    public const string scad66f2ee3a18169f4c11809d63c2b6d = "scad66f2ee3a18169f4c11809d63c2b6d";
    public const string scaf229b5c02ffd833c5942259325848d = "scaf229b5c02ffd833c5942259325848d";
    /// <summary>
    /// The constants run in alphabetical order of their names; because each value repeats its name
    /// and the compiler rejects two members with one name, no two constants here can share a string
    /// while that shape is kept.
    /// </summary>
    public const string scc5166c70b34f426de13ef287f8402115 = "scc5166c70b34f426de13ef287f8402115";
    public const string scd451652d2ea232bf051e6048271815f6 = "scd451652d2ea232bf051e6048271815f6";
    public const string sce14bb98a6fb405ad7d2e087126c3667 = "sce14bb98a6fb405ad7d2e087126c3667";
    public const string scf07f93dfe97be26ad81bb73439ab7cd9 = "scf07f93dfe97be26ad81bb73439ab7cd9";
    public const string scf8903787fffc153c80184adacda0b47 = "scf8903787fffc153c80184adacda0b47";
    public const string sd2d70779fc0c1d08a0aa52cc2774f0aa = "sd2d70779fc0c1d08a0aa52cc2774f0aa";
    public const string sdcdba56413f5ac9ffd15674122dbea97 = "sdcdba56413f5ac9ffd15674122dbea97";
    public const string sf420de0cc25c42c5e6ef4e363b9bfcbc = "sf420de0cc25c42c5e6ef4e363b9bfcbc";
    public const string sf9103bdb0a464469cab9311ee14c5545 = "sf9103bdb0a464469cab9311ee14c5545";
    /// <summary>
    /// A new constant keeps the same shape, its string equal to its identifier, and goes in at its
    /// alphabetical place.
    /// </summary>
    public const string sfb4167cb0f9b1824626beedd2480520a = "sfb4167cb0f9b1824626beedd2480520a";
}
