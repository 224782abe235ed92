/*
 * One shared instance holds the assembly's name and version, and ToString joins them, for example
 * App/1.2.0.0.
 */
namespace LeopotamGroup.Common {
    public sealed class BuildInfo {
        public static readonly BuildInfo Instance = new BuildInfo ();

        public readonly string AppName = typeof (BuildInfo).Assembly.GetName ().Name;

        public readonly string AppVersion = typeof (BuildInfo).Assembly.GetName ().Version.ToString ();

        public override string ToString () {
            return AppName + "/" + AppVersion;
        }
    }
}
