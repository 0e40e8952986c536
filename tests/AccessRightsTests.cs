/*
 * Checks ACLDetails' per-user flag string. Each test runs its calls inside WebHost.Instance.Page,
 * returns the results as strings and compares them with the expected array in one assertion. The
 * first test writes, overwrites and sets flags for a fresh user; the second reads a user that is
 * never written.
 */
using System;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>A user's access-right flags.</summary>
    public class AccessRightsTests
    {
        [Fact]
        public void FlagsAreStoredReadAndSetOneByOne()
        {
            string[] arrResult = WebHost.Instance.Page(() =>
            {
                // A new name on each run means the user has no stored flags before the first call.
                string strUser = "ACL" + Guid.NewGuid().ToString("N").Substring(0, 10);
                ACLDetails objACL = new ACLDetails();
                int iInsert = objACL.UpdateACLDetails(strUser, "00000");
                int iUpdate = objACL.UpdateACLDetails(strUser, "01100");
                // By the expected values, position 5 sets the fifth flag, which GetACLValue reads
                // at index 4, so "01100" becomes "01101".
                objACL.SetACLDetails(strUser, 5, 1);
                return new[] { iInsert.ToString(), iUpdate.ToString(), objACL.GetACLDetails(strUser),
                    objACL.GetACLValue(strUser, 0).ToString(), objACL.GetACLValue(strUser, 1).ToString(), objACL.GetACLValue(strUser, 4).ToString() };
            });
            Assert.Equal(new[] { "0", "0", "01101", "0", "1", "1" }, arrResult);
        }

        [Fact]
        public void AnUnknownUserHasNoFlags()
        {
            string[] arrResult = WebHost.Instance.Page(() =>
            {
                ACLDetails objACL = new ACLDetails();
                return new[] { objACL.GetACLDetails("NOSUCHUSER"), objACL.GetACLValue("NOSUCHUSER", 0).ToString() };
            });
            Assert.Equal(new[] { "", "0" }, arrResult);
        }
    }
}
