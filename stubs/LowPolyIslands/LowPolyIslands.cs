// Stands in for the Low Poly Islands art asset, whose namespace two scripts import without using it.
namespace LowPolyIslands
{
	internal static class Placeholder { }
}
