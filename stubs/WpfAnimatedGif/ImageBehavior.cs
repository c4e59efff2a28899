// Stand-in that replaces the WpfAnimatedGif package, which no registry here serves: only the members the game calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
	/// <summary>Plays the frames of a GIF on an Image and reports when the play ends</summary>
	public static class ImageBehavior
	{
		public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.RegisterAttached(
			"RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior), new PropertyMetadata(new RepeatBehavior(1)));

		public static readonly RoutedEvent AnimationCompletedEvent = EventManager.RegisterRoutedEvent(
			"AnimationCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageBehavior));

		public static void SetRepeatBehavior(Image image, RepeatBehavior value)
		{
			image.SetValue(RepeatBehaviorProperty, value);
		}

		/// <summary>Decodes the GIF behind the source and plays its frames on the Image's Source</summary>
		public static void SetAnimatedSource(Image image, ImageSource source)
		{
			image.BeginAnimation(Image.SourceProperty, null);
			image.Source = source;
			var uri = (source as BitmapImage)?.UriSource;
			if (uri == null)
				return;

			var decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
			var animation = new ObjectAnimationUsingKeyFrames
			{
				RepeatBehavior = (RepeatBehavior)image.GetValue(RepeatBehaviorProperty)
			};
			var time = TimeSpan.Zero;
			foreach (var frame in decoder.Frames)
			{
				animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
				// The GIF gives each frame's delay in hundredths of a second; 0 or none plays at 10 frames a second.
				var delay = (frame.Metadata as BitmapMetadata)?.GetQuery("/grctlext/Delay") as ushort?;
				time += TimeSpan.FromMilliseconds(delay > 0 ? delay.Value * 10 : 100);
			}
			animation.Duration = time;
			animation.Completed += (s, e) => image.RaiseEvent(new RoutedEventArgs(AnimationCompletedEvent, image));
			image.BeginAnimation(Image.SourceProperty, animation);
		}

		public static void AddAnimationCompletedHandler(Image image, RoutedEventHandler handler)
		{
			image.AddHandler(AnimationCompletedEvent, handler);
		}

		public static void RemoveAnimationCompletedHandler(Image image, RoutedEventHandler handler)
		{
			image.RemoveHandler(AnimationCompletedEvent, handler);
		}
	} // class ImageBehavior
}
