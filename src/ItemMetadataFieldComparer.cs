using System;
using System.Collections;
using System.Collections.Generic;

namespace SOLRINOR
{
	/// <summary>
	/// Sorts items by the preview value of one metadata field, fetching each item's preview on
	/// first use. Despite its name, it returns string.Compare unchanged.
	/// </summary>
	public class cdmItemMetadataComparerDescending : IComparer<cdmItem>
	{
		public uint fieldIndexToSortBy;
		private DialogProgress progressDialog;


		public cdmItemMetadataComparerDescending(uint field, DialogProgress progress)
		{
			this.fieldIndexToSortBy = field;
			this.progressDialog = progress;
		}

		#region IComparer<cdmItem> Members

		public int Compare(cdmItem x, cdmItem y)
		{
			//if the user has canceled, we want to fly through the sort
			if (this.progressDialog.IsOperationCanceled)
			{
				// Once cancelled, every comparison returns the same positive value so the sort
				// ends quickly; the resulting order means nothing.
				return 8; // this was arbitrary
			}

			IAsyncResult metdatarequest;

			//go get the metadata for a given record if we haven't already done so
			if (!x.MetadataPreviewFetched)
			{
				// Begin followed at once by End blocks the sort thread until the fetch completes.
				metdatarequest = x.BeginGetMetadataPreview((AsyncCallback)null, null);
				x.EndGetMetadataPreview(metdatarequest);
			}

			if (!y.MetadataPreviewFetched)
			{
				metdatarequest = y.BeginGetMetadataPreview((AsyncCallback)null, null);
				y.EndGetMetadataPreview(metdatarequest);
			}
			
			return string.Compare(x.GetMetadata(fieldIndexToSortBy).FieldValuePreview, y.GetMetadata(fieldIndexToSortBy).FieldValuePreview);
		}

		#endregion
	}

	/// <summary>
	/// Reverses string.Compare. A null value is less than any string in string.Compare, so after
	/// reversal blanks sort last.
	/// </summary>
	public class cdmItemMetadataComparerAscending : IComparer<cdmItem>
	{
		public uint fieldIndexToSortBy;
		private DialogProgress progressDialog;

		public cdmItemMetadataComparerAscending(uint field, DialogProgress progress)
		{
			this.fieldIndexToSortBy = field;
			this.progressDialog = progress;
		}

		#region IComparer<cdmItem> Members

		public int Compare(cdmItem x, cdmItem y)
		{
			//if the user has canceled, we want to fly through the sort
			if (this.progressDialog.IsOperationCanceled)
			{
				return 2; // this was arbitrary
			}

			IAsyncResult metdatarequest;

			//go get the metadata for a given record if we haven't already done so
			if (!x.MetadataPreviewFetched)
			{
				metdatarequest = x.BeginGetMetadataPreview((AsyncCallback)null, null);
				x.EndGetMetadataPreview(metdatarequest);
			}

			if (!y.MetadataPreviewFetched)
			{
				metdatarequest = y.BeginGetMetadataPreview((AsyncCallback)null, null);
				y.EndGetMetadataPreview(metdatarequest);
			}

			//when a null is encountered, it must now be returned as less than the other item
			//we want all the blanks at the bottom of the list
			int stringCompareResult = string.Compare(x.GetMetadata(fieldIndexToSortBy).FieldValuePreview, y.GetMetadata(fieldIndexToSortBy).FieldValuePreview);
			int retVal;
			// Only exactly 1 and -1 are checked; string.Compare promises only a sign, so any other
			// magnitude is passed through unreversed.
			if (stringCompareResult == 1) //greater than
			{
				retVal = -1;
			}
			else if (stringCompareResult == -1) //less than
			{
				retVal = 1;
			}
			else
			{
				retVal = stringCompareResult; //returning "0" (equals)
			} 
			return retVal;
		}

		#endregion
	}
}
