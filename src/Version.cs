using System;
using UnityEngine;

public static class Version {
    public static readonly string VersionName = EB.ac.lk(1168659027);
    public static readonly string VersionTag = EB.ac.lk(1168659039);

    public static int BuildNumber {
        get {
            int value;
            // Outside the editor an unparsable build number becomes int.MaxValue; in the editor it
            // is always 8852.
            bool test = Int32.TryParse(EB.ac.lk(1168658985), out value);
            if (!test && !Platform.IsEditor())
                value = Int32.MaxValue;
            else if (Platform.IsEditor())
                value = 8852;
            return value;
        }
    }
}
