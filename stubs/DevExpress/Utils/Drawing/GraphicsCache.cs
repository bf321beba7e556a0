// Stand-in for DevExpress.Utils.Drawing.GraphicsCache: a Graphics with cached solid brushes and a painter.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
	public class GraphicsCache : IDisposable
	{
		private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

		public GraphicsCache(Graphics graphics)
		{
			Graphics = graphics;
			Paint = new XPaint();
		}

		public Graphics Graphics { get; }

		public XPaint Paint { get; }

		public SolidBrush GetSolidBrush(Color color)
		{
			SolidBrush brush;
			if (!brushes.TryGetValue(color, out brush))
				brushes[color] = brush = new SolidBrush(color);
			return brush;
		}

		public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format)
		{
			Graphics.DrawString(text, font, brush, bounds, format);
		}

		public void Dispose()
		{
			foreach (var brush in brushes.Values)
				brush.Dispose();
			brushes.Clear();
		}
	}
}
