/*
 * Three named states, Steps, Storyboard and Data, numbered zero to two.
 */
namespace Telerik.TestStudio.Wpf
{
	public enum UIState
	{
		Steps = 0,
		Storyboard = 1,
		Data = 2,
	}
}
