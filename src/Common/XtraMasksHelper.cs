/*
 * Turns grid column display formats into Excel cell formats. The result is keyed by each column's
 * position in the exported sheet. Hidden and grouped columns get no entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Data.Mask;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using JetBrains.Annotations;

namespace Brarovo.UI.Common
{
	internal static class XtraMasksHelper
	{
		/// <summary>
		/// Returns false for an empty format string. Numeric formats are expanded with en-US, and
		/// only the first section before ';' is kept; for example, "0.00;(0.00)" yields "0.00".
		/// Custom formats are used only on unbound DateTime columns. DateTime formats are skipped
		/// when they are a single character, such as a standard specifier like "d".
		/// </summary>
		internal static bool TryConvertColumnMaskToExcelMask( GridColumn clmn, out string excelMask )
		{
			excelMask = null;

			if ( String.IsNullOrEmpty( clmn.DisplayFormat.FormatString ) )
			{
				return false;
			}

			switch ( clmn.DisplayFormat.FormatType )
			{
				case FormatType.Numeric:
				{
					string formatString = NumericFormatter.Expand( clmn.DisplayFormat.FormatString, XLS_FORMATTING_CULTURE );

					if ( !String.IsNullOrEmpty( formatString ) )
					{
						excelMask = formatString.Split( ';' )[ 0 ];
					}
				}
				break;

				case FormatType.Custom:
				if ( clmn.UnboundType == DevExpress.Data.UnboundColumnType.DateTime )
				{
					excelMask = clmn.DisplayFormat.FormatString; //for unbounded columns no special processing is needed
				}
				break;

				case FormatType.DateTime:
				if ( clmn.DisplayFormat.FormatString.Length != 1 )
				{
					excelMask = clmn.DisplayFormat.FormatString;
				}
				break;
			}

			return !String.IsNullOrEmpty( excelMask );
		}

		internal static Dictionary<int, string> BuildExcelMasksForGridView( GridView view )
		{
			var maskRemap = new Dictionary<int, string>();
			string remappedColumnMask;
			foreach ( GridColumn col in view.Columns )
			{
				if ( !col.Visible || col.VisibleIndex < 0 || col.GroupIndex >= 0 )
				{
					//Column is not visible, index === -1.
					//Columns cannot be grouped in grid group and in bands simultaneously
					continue;
				}

				if (TryConvertColumnMaskToExcelMask( col, out remappedColumnMask ) )
				{
					// For example, with two grouped columns, the column at VisibleIndex 0 gets key
					// 3.
					maskRemap.Add( view.GroupedColumns.Count + 1 + col.VisibleIndex, remappedColumnMask );
					//+1 means the header but numeration starts from 1
				}
			}

			return maskRemap;
		}

		/// <summary>
		/// The culture is fixed so the expanded numeric pattern does not depend on the user's
		/// regional settings.
		/// </summary>
		private static readonly CultureInfo XLS_FORMATTING_CULTURE = new CultureInfo( "en-US", false );
	}
}
