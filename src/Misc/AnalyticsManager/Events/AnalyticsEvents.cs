// MonkeyShop imports this namespace and Misc.AnalyticsManager, but uses nothing from them.
namespace Misc.AnalyticsManager.Events
{
}
