// Stand-in for Smart Localization: src only imports its namespace (FinallyBoxAwardCtrl) and calls nothing in it.
namespace SmartLocalization
{
}
