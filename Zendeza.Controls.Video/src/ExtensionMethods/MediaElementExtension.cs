/*
 * Reads a MediaElement's current MediaState through reflection: first the element's non-public
 * _helper field, then the _currentState field of that helper object.
 */
namespace Zendeza.Controls.Video.ExtensionMethods
{
    using System.Reflection;
    using System.Windows.Controls;

    internal static class MediaElementExtension
	{
		public static MediaState GetMediaState(this MediaElement input)
		{
			var helper = typeof(MediaElement)
				.GetField("_helper", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(input);
			return (MediaState)helper
				.GetType()
				.GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(helper);
		}
	}
}
