// Stands in for the tween library whose namespace Macaron.cs names but never uses.
namespace DG.Tweening
{
    internal static class NamespacePlaceholder
    {
    }
}
