// Stand-in for DevExpress.Skins.CommonColors: named skin colours; without skins, the system colour of that name.
using System;
using System.Drawing;

namespace DevExpress.Skins
{
	public static class CommonColors
	{
		public const string Highlight = "Highlight";
		public const string HighligthText = "HighlightText";

		public static Color GetSystemColor(string name)
		{
			return Color.FromKnownColor((KnownColor)Enum.Parse(typeof(KnownColor), name));
		}
	}
}
