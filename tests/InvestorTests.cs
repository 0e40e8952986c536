/*
 * Covers the investor profile and common look-ups over masters, users and admin mappings.
 * PlaceInvestor writes the profile, contact, bank and admin-mapping rows straight into the
 * database in one SQL batch, and the holdings tests reuse it. NewClientId keeps each test's rows
 * apart. The tests read everything back through UserDetails and MFCommonFunctions inside a page,
 * including what each look-up gives for an unknown id.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The investor profile and some of the common look-ups of masters and users.</summary>
    public class InvestorTests
    {
        /// <summary>A new client id (10 characters, upper case, as the order upload allows).</summary>
        internal static string NewClientId()
        {
            // C plus nine hex digits of a fresh GUID makes 10 characters, and ToUpper makes the
            // hex letters upper case.
            return "C" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();
        }

        /// <summary>
        /// Places an investor as the web admin application writes one: an active, adult sole holder
        /// (applicant id "AP" + client id, born 15-08-1980, PAN, KYC done, address, contact) with contact
        /// codes for any registrar, one mutual-fund bank account (bank id HDFC, account "AC" + client id)
        /// and the mapping to the admin. arrSet are SQL assignments on the profile row, e.g.
        /// "sKYC = 'N'", "dtSADOB = '2015-01-31'", "sGuardianFName = 'Ravi'", "A2PAN = 'ABCDE1235G'".
        /// </summary>
        internal static void PlaceInvestor(string strClientId, string strAdminId = WebHost.UserId, params string[] arrSet)
        {
            // The UPDATE built from arrSet runs right after the INSERT, so its assignments
            // override the defaults. The contact row has an empty registrar column, and the bank
            // row is keyed by applicant id AP + client id rather than by the client id.
            Database.Sql("INSERT INTO tblUserDetails (sUserId, sSoleAppId, SAFName, SALName, dtSADOB, SAPAN, sAddress1, sAddress2, sCity, sPin, sCountry, sPhoneNo, sMobile, sEmail, sKYC) VALUES ('"
                + strClientId + "', 'AP" + strClientId + "', 'Asha', 'Rao', '1980-08-15', 'ABCDE1234F', '12 MG Road', 'Kothrud', 'Pune', '411038', 'India', '020-25451234', '9822012345', 'asha@mail.com', 'Y');"
                + (arrSet.Length == 0 ? "" : "UPDATE tblUserDetails SET " + string.Join(", ", arrSet) + " WHERE sUserId = '" + strClientId + "';")
                + "INSERT INTO tblMFContactDetails VALUES ('" + strClientId + "', '', 'PUNE', '01', '02', 'MH', 'Maharashtra');"
                + "INSERT INTO tblUserBankDetails VALUES ('AP" + strClientId + "', 2, 'HDFC', 'AC" + strClientId + "', 'SB', 'HDFC Bank', 'Kothrud', 'Pune');"
                + "INSERT INTO tblAdminUserMapping VALUES ('" + strAdminId + "', '" + strClientId + "', 'Y');");
        }

        [Fact]
        public void UserDetailsGivesTheProfileTheRegistrarsCodesAndTheJoinedFieldsAndBlanksForAnUnknownClient()
        {
            string strClientId = NewClientId();
            PlaceInvestor(strClientId, WebHost.UserId, "A2FName = 'Vijay'", "A2LName = 'Rao'", "A2PAN = 'ABCDE1235G'", "sNomineeFName = 'Meera'", "sNomineeRelation = 'Daughter'");
            // This adds a second contact row for CAMS with its own codes; the CAMS look-up should
            // pick it, while other registrars use the empty-registrar row.
            Database.Sql("INSERT INTO tblMFContactDetails VALUES ('" + strClientId + "', 'CAMS', 'PN', '1', '3', 'MA', 'MAHARASHTRA')");
            // One UserDetails is built per case: CAMS, KARVY (which has no contact row of its
            // own), and an unknown client.
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, "NOSUCH" + strClientId }, a => new[] { new UserDetails(a[0], "CAMS"), new UserDetails(a[0], "KARVY"), new UserDetails(a[1], "") }
                .Select(u => string.Join("|", u.SoleAppId, u.DOB, Utils.ConvertToNormalDate(u.DOB), u.FirstHolderPANNo + u.FirstHolderValidPAN, u.SecondHolderValidPAN + u.ThirdHolderValidPAN, u.KYCFlag,
                    u.Address123, u.AddressDetails1, u.AddressDetails2, u.SoloAppFullName, u.JontFullName1, u.GuradianName, u.NomineeName, u.NomineeRelation, u.Email, u.MobileNo,
                    u.LocationCode, u.TaxStatus, u.OccupationCode, u.State, u.StateDesc)).ToArray());
            // Expected values are: the DOB as stored, then month first from ConvertToNormalDate;
            // the PAN followed by its Y flag; one Y for the second holder's PAN and none for a
            // third holder; KYC Y; the joined address and name fields; a blank guardian; and the
            // CAMS codes PN, 1, 3, MA, MAHARASHTRA.
            Assert.Equal("AP" + strClientId + "|15-08-1980|08-15-1980|ABCDE1234FY|Y|Y|12 MG Road Kothrud |Asha Rao Vijay Rao  |12 MG Road Kothrud  Pune MA 020-25451234 |Asha Rao|Vijay Rao| |Meera |Daughter|asha@mail.com|9822012345|PN|1|3|MA|MAHARASHTRA", arrResult[0]);
            // KARVY has no contact row of its own, so it gets the codes of the empty-registrar
            // row.
            Assert.EndsWith("|PUNE|01|02|MH|Maharashtra", arrResult[1]);
            // An unknown client yields only separators and spaces.
            Assert.Equal("", arrResult[2].Replace("|", "").Trim());
        }

        [Fact]
        public void MasterLookUpsGiveAnAmcsCodesAndTheStatusListAfterTheUploadsAndBlanksForAnUnknownAmc()
        {
            string strRTACode = "R" + MastersTests.Letters(), strAMCCode = "A" + MastersTests.Letters(), strErrorCode = "E" + MastersTests.Letters();
            // Each master upload returns total/success/failed. The AMC row refers to the RTA just
            // uploaded, and the broker line ties ARN-1234 and user U1 to that AMC.
            Assert.Equal("1/1/0", MastersTests.Upload("RTA", null, MastersTests.RtaRow(strRTACode))[0]);
            Assert.Equal("1/1/0", MastersTests.Upload("AMC", null, MastersTests.AmcRow(strAMCCode, strRTACode))[0]);
            Assert.Equal("1/1/0", MastersTests.Upload("BrokerCode", null, strAMCCode + ",ARN-1234,U1,")[0]);
            // The error code upload writes its user log (which Upload reads) only for a failed line: the blank one.
            Assert.Equal("2/1/1", MastersTests.Upload("ErrorCode", null, "Error Code,Error Description,Status", "", strErrorCode + ",Held " + strErrorCode + ",1")[0]);
            // The AMC code and an unknown code each go through the AMC look-ups; the error code is
            // looked up in the order status list instead.
            string[] arrResult = WebHost.Instance.Page(new[] { strAMCCode, "NOSUCH", strErrorCode }, a => a.Take(2).Select(c =>
            {
                string strBrokerCode, strAMCUserCode;
                MFCommonFunctions.GetBrokerAMCDetails(c, out strBrokerCode, out strAMCUserCode);
                return string.Join("|", MFCommonFunctions.GetRTACode(c), MFCommonFunctions.GetAMCAMCCode(c), MFCommonFunctions.GetBrokerCode(c), strBrokerCode, strAMCUserCode);
            }).Concat(MFCommonFunctions.GetOrderStatusList().Select("sErrorCode = '" + a[2] + "'").Select(r => r["sErrorDescription"] + "|" + r["nStatus"])).ToArray());
            // The unknown AMC gives five blanks, and the error description comes back upper-cased
            // as HELD.
            Assert.Equal(new[] { strRTACode + "|AB|ARN-1234|ARN-1234|U1", "||||", "HELD " + strErrorCode + "|1" }, arrResult);
        }

        [Fact]
        public void MappedListsGiveTheAdminsUsersAndAdminsAndNothingForAnUnknownAdmin()
        {
            string strAdminId = "ADM" + NewClientId(), strClientId = NewClientId(), strClientId2 = NewClientId();
            PlaceInvestor(strClientId, strAdminId);
            PlaceInvestor(strClientId2, strAdminId);
            // A row with flag A maps SUB + admin id under the admin. It shows in the admin list
            // and not the user list, while the two investors mapped with Y show only in the user
            // list.
            Database.Sql("INSERT INTO tblAdminUserMapping VALUES ('" + strAdminId + "', 'SUB" + strAdminId + "', 'A')");
            string[] arrResult = WebHost.Instance.Page(new[] { strAdminId, "NOSUCH" + strAdminId }, a => new[] { MFCommonFunctions.GetMappedUserList(a[0]), MFCommonFunctions.GetMappedAdminList(a[0]), MFCommonFunctions.GetMappedUserList(a[1]) }
                .Select(t => string.Join(",", t.Rows.Cast<DataRow>().Select(r => r["sUserId"]))).ToArray());
            // User ids come back in ordinal order, so the expected list is sorted the same way.
            Assert.Equal(new[] { string.Join(",", new[] { strClientId, strClientId2 }.OrderBy(c => c, StringComparer.Ordinal)), "SUB" + strAdminId, "" }, arrResult);
        }

        [Fact]
        public void UserChecksKnowAPlacedInvestorAndRefuseAnUnknownInactiveOrUnmappedOne()
        {
            string strClientId = NewClientId(), strInactive = NewClientId(), strNoName = NewClientId(), strUnknown = NewClientId();
            PlaceInvestor(strClientId);
            // nStatus = 0 makes this investor inactive; the next investor has no first name and is
            // mapped to a different admin.
            PlaceInvestor(strInactive, WebHost.UserId, "nStatus = 0");
            PlaceInvestor(strNoName, "OTHERADMIN", "SAFName = ''");
            string[] arrResult = WebHost.Instance.Page(new[] { strClientId, strInactive, strNoName, strUnknown }, a =>
            {
                string strMessage, strMessage2, strMessage3;
                string strConn = MFCommonFunctions.WAConnString();
                return new[]
                {
                    string.Join("|", a.Select(c => MFCommonFunctions.FindUser(c) + "/" + MFCommonFunctions.ClientIdIsValid(c, WebHost.UserId))),
                    string.Join("|", new[] { a[0], a[3] }.Select(c => string.Join(",", MFCommonFunctions.GetUserBankDetails("AP" + c).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))))),
                    MFCommonFunctions.GetUserDetails(strConn, a[0]).Rows[0]["SAFName"] + "|" + MFCommonFunctions.GetUserDetails(strConn, a[3]).Rows.Count,
                    MFCommonFunctions.ClientName(strConn, a[0], "page", out strMessage) + "|" + strMessage + "|" + MFCommonFunctions.ClientName(strConn, a[3], "page", out strMessage2) + "|" + strMessage2
                        + "|" + MFCommonFunctions.ClientName(strConn, a[2], "page", out strMessage3) + "|" + strMessage3
                };
            });
            // FindUser gives False for the three placed investors and True only for the unknown
            // id, while ClientIdIsValid is True only for the active investor mapped to this admin.
            // The unknown client has no bank rows, no user detail rows, and a blank name with no
            // message; only the investor placed without a first name gets a message.
            Assert.Equal(new[]
            {
                "False/True|False/False|False/False|True/False",
                "AC" + strClientId + " SB HDFC HDFC Bank Kothrud Pune|",
                "Asha|0",
                "Asha Rao|||||Client Name for Client Id " + strNoName + " is not provided."
            }, arrResult);
        }
    }
}
