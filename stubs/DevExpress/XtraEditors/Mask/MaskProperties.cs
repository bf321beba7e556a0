// Stand-in for DevExpress.XtraEditors.Mask.MaskProperties: the input mask of a text editor.
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
	public class MaskProperties
	{
		public string EditMask { get; set; } = "";

		public MaskType MaskType { get; set; }

		/// <summary>Whether the user may leave this text in the editor; an empty editor is always allowed.</summary>
		internal bool Accepts(string text)
		{
			if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(text))
				return true;
			return Regex.IsMatch(text, "^(?:" + EditMask + ")$");
		}
	}
}
