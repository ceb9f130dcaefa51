// Stands in for the namespace Stores of a store plugin: Menu.cs imports it and uses nothing from it.
namespace Stores
{
	internal static class Placeholder
	{
	}
}
