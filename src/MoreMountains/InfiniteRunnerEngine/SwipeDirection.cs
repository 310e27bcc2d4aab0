namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// The directions of a swipe, combined as flags by InputMobileController.
	/// </summary>
	[System.Flags]
	public enum SwipeDirection
	{
		None = 0,
		Left = 1,
		Right = 2,
		Up = 4,
		Down = 8
	}
}
