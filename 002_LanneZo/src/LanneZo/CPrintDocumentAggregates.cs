using System;
using System.Collections;
using LanneZo.Algorithms;
using LanneZo.Report;

namespace LanneZo
{
	/// <summary>
	/// The aggregates of the print: each CHashTableData keeps, per group level, the count of data,
	/// the count of nulls, the minimum, the maximum and the sum of its values; "CountOfRecords"
	/// keeps the count of records. The groups at levels up to iLevel start with the current record;
	/// the higher levels, and the report total at the last level, go on accumulating.
	/// </summary>
	internal partial class CPrintDocument
	{
		private void UpdateNonAlgorithmAggregates(Hashtable htData, int iLevel)
		{
			foreach (object o in htData.Values)
			{
				if (o is int[])
				{
					int[]	iaCountOfRecords	= o as int[];
					for (int i = 0 ; i < iaCountOfRecords.Length ; i++)
						iaCountOfRecords[i]		= (i <= iLevel) ? 1 : iaCountOfRecords[i] + 1;
				}

				CHashTableData	hashTableData	= o as CHashTableData;
				if (hashTableData != null && !hashTableData.bIsAlgorithm)
					UpdateAggregates(hashTableData, iLevel);
			}
		}

		private void UpdateAggregates(CHashTableData hashTableData, int iLevel)
		{
			object	oData	= hashTableData.oData;
			bool	bIsNull	= (oData == null) || (oData is DBNull);
			for (int i = 0 ; i < hashTableData.iLevelCount ; i++)
			{
				//	a new group starts with this record
				if (i <= iLevel)
				{
					hashTableData.iaCountData[i]	= 0;
					hashTableData.iaCountNull[i]	= 0;
					hashTableData.oaMinimum[i]		= null;
					hashTableData.oaMaximum[i]		= null;
					AggregateObject.SetZero(ref hashTableData.oaSum[i]);
				}

				if (bIsNull)
					hashTableData.iaCountNull[i]++;
				else
					hashTableData.iaCountData[i]++;
				if (AggregateObject.IsLessThan(oData, hashTableData.oaMinimum[i]))
					hashTableData.oaMinimum[i]		= oData;
				if (AggregateObject.IsMoreThan(oData, hashTableData.oaMaximum[i]))
					hashTableData.oaMaximum[i]		= oData;
				AggregateObject.Add(ref hashTableData.oaSum[i], oData);
			}
		}
	}
}
