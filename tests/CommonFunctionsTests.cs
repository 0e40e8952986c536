/*
 * Checks that GetNextTransactionRefNo and GetRMSTransactionRefNo each return a positive number
 * that grows between two calls in a row.
 */
using System;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>Common look-ups and reference numbers.</summary>
    public class CommonFunctionsTests
    {
        [Fact]
        public void EveryNewOrderGetsAHigherReferenceNumber()
        {
            long[] arrNo = WebHost.Instance.Page(() => new[]
            {
                Convert.ToInt64(MFCommonFunctions.GetNextTransactionRefNo()), Convert.ToInt64(MFCommonFunctions.GetNextTransactionRefNo()),
                Convert.ToInt64(MFCommonFunctions.GetRMSTransactionRefNo()), Convert.ToInt64(MFCommonFunctions.GetRMSTransactionRefNo())
            });
            // Only the order is checked, so any gap between the two numbers passes. The message
            // lists all four numbers when the assertion fails.
            Assert.True(arrNo[0] > 0 && arrNo[1] > arrNo[0], string.Join(",", arrNo));
            Assert.True(arrNo[2] > 0 && arrNo[3] > arrNo[2], string.Join(",", arrNo));
        }
    }
}
