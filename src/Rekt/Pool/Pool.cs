// StuntFlipDetector imports this namespace and uses nothing from it.
namespace Rekt.Pool
{
}
