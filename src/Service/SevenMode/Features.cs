/*
 * Maps the Feature enum to and from the lowercase names that the license and service calls use.
 */
using System;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public static class Features {
        public static string GetName(this Feature feature) {
            switch (feature) {
                case Feature.CF:
                    return "cf";
                case Feature.CIFS:
                    return "cifs";
                case Feature.FCP:
                    return "fcp";
                case Feature.ISCSI:
                    return "iscsi";
                case Feature.NFS:
                    return "nfs";
            }
            // Reached by any value that has no case above, including Feature.UNKNOWN.
            throw new ArgumentException("Unknown feature");
        }

        public static Feature Parse(string featureName) {
            // Parse ignores case, e.g. "NFS" gives Feature.NFS; an unmatched name gives
            // Feature.UNKNOWN instead of throwing, while GetName throws for UNKNOWN, so the two
            // are not exact inverses.
            var lower = featureName.ToLower();
            if(lower.Equals("cf")) {
                return Feature.CF;
            } else if(lower.Equals("cifs")) {
                return Feature.CIFS;
            } else if(lower.Equals("fcp")) {
                return Feature.FCP;
            } else if(lower.Equals("iscsi")) {
                return Feature.ISCSI;
            } else if(lower.Equals("nfs")) {
                return Feature.NFS;
            }
            return Feature.UNKNOWN;
        }
    }
}
