// Stand-in for Holoville HOTween: src only imports its namespaces (CardFilterNewCtrl) and calls nothing in them.
namespace Holoville.HOTween
{
}

namespace Holoville.HOTween.Visual
{
}
