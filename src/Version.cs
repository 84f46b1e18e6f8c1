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

    /// <summary>
    /// The first part of VersionName, e.g. "1" of "1.4.2".
    /// </summary>
    public static string MajorVersion {
        get { return VersionName.Split('.')[0]; }
    }

    /// <summary>
    /// The second part of VersionName, or "0" when it has none.
    /// </summary>
    public static string MinorVersion {
        get {
            string[] parts = VersionName.Split('.');
            return parts.Length > 1 ? parts[1] : "0";
        }
    }
}
