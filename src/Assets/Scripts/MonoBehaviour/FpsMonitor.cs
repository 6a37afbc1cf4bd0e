namespace Assets.Scripts.MonoBehaviour
{
	/// <summary>
	/// The scene must hold one; nothing is called on it.
	/// </summary>
	public class FpsMonitor : Engine
	{
	}
}
