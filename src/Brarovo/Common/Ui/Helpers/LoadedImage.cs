using System.Drawing;

namespace Brarovo.Common.Ui.Helpers
{
	/// <summary>An image with the bytes of the file it was read from (none when it was not read from a file).</summary>
	public class LoadedImage
	{
		public static readonly LoadedImage Empty = new LoadedImage(null, null);

		public LoadedImage(Image image, byte[] bytes)
		{
			Image = image;
			Bytes = bytes;
		}

		public Image Image { get; }

		public byte[] Bytes { get; }
	}
}
