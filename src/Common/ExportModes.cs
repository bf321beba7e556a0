/*
 * Bit flags that combine export options; Default sets ShowExcel, HorzAutoFit, AutoScale and
 * RestoreMasks together, giving 0x59.
 */
using System;

namespace Brarovo.UI.Common
{
	[ Flags ]
	public enum ExportModes
	{
		Undefined = 0,
		ShowExcel = 0x00000001,
		SelectedOnly = 0x00000002,
		RestoreMasks = 0x00000008,
		HorzAutoFit = 0x00000010,
		VertAutoFit = 0x00000020,
		AutoScale = 0x00000040,
		Default = ShowExcel + HorzAutoFit + AutoScale + RestoreMasks
	}
}
