// Stand-in for DevExpress's XPaint: text drawing in which the matched part gets its own colours.
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.Utils.Drawing
{
	public class XPaint
	{
		/// <summary>
		/// Draws text left to right in bounds, the part equal to matchedText (ignoring case; only at the
		/// start when matchAtStart) on backColor in foreColor, the rest in the appearance's colour.
		/// </summary>
		public void DrawMultiColorString(GraphicsCache cache, Rectangle bounds, string text, string matchedText,
			AppearanceObject appearance, Color foreColor, Color backColor, bool matchAtStart)
		{
			text = text ?? "";
			matchedText = matchedText ?? "";
			var start = matchedText.Length == 0 ? -1 : text.IndexOf(matchedText, StringComparison.CurrentCultureIgnoreCase);
			if (matchAtStart && start > 0)
				start = -1;
			var parts = start < 0
				? new[] { text, "", "" }
				: new[] { text.Substring(0, start), text.Substring(start, matchedText.Length), text.Substring(start + matchedText.Length) };
			var graphics = cache.Graphics;
			var state = graphics.Save();
			graphics.SetClip(bounds);
			using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
				format.LineAlignment = StringAlignment.Center;
				float x = bounds.X;
				for (var i = 0; i < parts.Length; i++)
				{
					if (parts[i].Length == 0)
						continue;
					var width = graphics.MeasureString(parts[i], appearance.Font, PointF.Empty, format).Width;
					var partBounds = new RectangleF(x, bounds.Y, width, bounds.Height);
					var brush = appearance.GetForeBrush(cache);
					if (i == 1)
					{
						graphics.FillRectangle(cache.GetSolidBrush(backColor), partBounds);
						brush = cache.GetSolidBrush(foreColor);
					}
					graphics.DrawString(parts[i], appearance.Font, brush, partBounds, format);
					x += width;
				}
			}
			graphics.Restore(state);
		}
	}
}
