// Stand-in for the Java side of the Unity player on the phone: com.unity3d.player.UnityPlayer, whose
// static field currentActivity the game reads (FbMessag.cs, CaptureManager.cs), that activity, and
// the application context it gives (getApplicationContext). There is one activity for the run.
namespace Phone
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity { get; } = new UnityPlayerActivity();
    }

    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public sealed class UnityPlayerActivity
    {
        private readonly ApplicationContext context = new ApplicationContext();
        internal UnityPlayerActivity() { }
        public ApplicationContext getApplicationContext() { return context; }
        public override string ToString() { return "UnityPlayerActivity"; }
    }

    [JavaClass("android.content.Context")]
    public sealed class ApplicationContext
    {
        internal ApplicationContext() { }
        public override string ToString() { return "ApplicationContext"; }
    }
}
