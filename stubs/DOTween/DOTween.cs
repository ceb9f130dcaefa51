// Stands in for DOTween (namespace DG.Tweening): InputManager.cs and InputWrapper.cs import it and use nothing from it.
namespace DG.Tweening
{
	internal static class Placeholder
	{
	}
}
