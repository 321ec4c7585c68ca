// Stand-in for Mono.Android: namespaces the project imports whose members it does not use
// (one type each, so the imports resolve).
namespace Android.Service.Autofill
{
    public abstract class AutofillService : Android.Content.ContextWrapper
    {
    }
}

namespace Android.Locations
{
    public sealed class LocationManager : Java.Lang.Object
    {
        LocationManager()
        {
        }
    }
}

namespace Android.App.Usage
{
    public sealed class UsageStatsManager : Java.Lang.Object
    {
        UsageStatsManager()
        {
        }
    }
}
