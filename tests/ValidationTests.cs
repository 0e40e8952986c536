/*
 * Pins how the MFValidation and Utils helpers behave through xUnit asserts: dates read day first
 * and rewritten month first, systematic start dates that need a gap from today, amount and unit
 * checks that return or log a message, field format checks, CSV splitting, and code round trips.
 * Most tests call the static helpers directly. Only the unit check runs inside
 * WebHost.Instance.Page, because it writes to the signed-in user's log, which the test reads back
 * through WebHost.UserLogPath with the same "U1" it passed as the last argument.
 */
using System;
using System.IO;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>Field and date validation, and the Utils helpers the jobs rest on.</summary>
    public class ValidationTests
    {
        [Fact]
        public void DatesAreReadDayFirstAndConvertedMonthFirst()
        {
            Assert.True(MFValidation.IsDate("31-12-2024"));
            Assert.True(MFValidation.IsDate("31/12/2024"));
            // Refused because February has no 31st day, though the format is right.
            Assert.False(MFValidation.IsDate("31-02-2024"));
            // Day-first 31-12-2024 comes back month first as 12-31-2024, the form the next helpers
            // take.
            Assert.Equal("12-31-2024", Utils.ConvertToNormalDate("31-12-2024"));
            Assert.Equal(new DateTime(2024, 12, 31), Utils.ConvertToDateTime("12/31/2024"));
            // Both dates are month first: 31 Dec 2024 to 10 Jan 2025 is 10 days.
            Assert.Equal(10, Utils.Days_Between("12-31-2024", "01-10-2025"));
            Assert.True(MFValidation.IsLessThanCurrentDate("01-01-2000"));
            Assert.False(MFValidation.IsGreaterThanCurrentDate("01-01-2000"));
        }

        [Fact]
        public void SystematicStartDateNeedsTheGapFromToday()
        {
            string strMessage;
            // Each input fails a different check, so each message shows which rule refused it.
            Assert.False(MFValidation.SystematicDateValidations("", 5, out strMessage));
            Assert.StartsWith("Date field cannot be blank", strMessage);
            // A year-first date is refused with the DD-MM-YYYY message.
            Assert.False(MFValidation.SystematicDateValidations("2024-31-12", 5, out strMessage));
            Assert.Equal("Please enter Date in DD-MM-YYYY format.", strMessage);
            Assert.False(MFValidation.SystematicDateValidations(DateTime.Today.AddDays(-1).ToString("dd-MM-yyyy"), 5, out strMessage));
            Assert.Equal("Please enter starting date greater than current date.", strMessage);
            Assert.False(MFValidation.SystematicDateValidations(DateTime.Today.AddDays(3).ToString("dd-MM-yyyy"), 5, out strMessage));
            Assert.Equal("Please maintain 5 days gap between today date and starting date.", strMessage);
            Assert.True(MFValidation.SystematicDateValidations(DateTime.Today.AddDays(5).ToString("dd-MM-yyyy"), 5, out strMessage));
        }

        [Fact]
        public void AmountsAreCheckedForDigitsDecimalsSignAndZero()
        {
            // The 5 bounds the digits before the point: five pass, six fail.
            Assert.True(MFValidation.IsValidAmount("12345.6", 5));
            Assert.False(MFValidation.IsValidAmount("123456", 5));
            Assert.True(MFValidation.IsDecimalDigits("12.345", 3));
            Assert.False(MFValidation.IsDecimalDigits("12.345", 2));
            // An empty string means valid; otherwise the message names the field passed as the
            // second argument.
            Assert.Equal("", MFValidation.ValidationForAmountUnitinImportedFile("100.25", "Amount", 8, 2, true));
            Assert.Equal("Amount is not Provided.", MFValidation.ValidationForAmountUnitinImportedFile(" ", "Amount", 8, 2, true));
            // The letter O stands where a zero would be, so the value is not numeric.
            Assert.Equal("Amount is not a numeric value.", MFValidation.ValidationForAmountUnitinImportedFile("1O0", "Amount", 8, 2, true));
            Assert.Equal("Amount contains negative value.", MFValidation.ValidationForAmountUnitinImportedFile("-1", "Amount", 8, 2, true));
            Assert.Equal("Amount value is zero.", MFValidation.ValidationForAmountUnitinImportedFile("0", "Amount", 8, 2, true));
            Assert.Equal("Amount contains more than 2 digits after decimal point.", MFValidation.ValidationForAmountUnitinImportedFile("1.255", "Amount", 8, 2, true));
            // The same 1000 that fits (8,2) is refused under (3,2), and the message echoes both
            // numbers.
            Assert.Equal("Please enter Amount in (3,2) format.", MFValidation.ValidationForAmountUnitinImportedFile("1000", "Amount", 3, 2, true));
        }

        [Fact]
        public void ImportedUnitsThatAreNotNumericAreReportedToTheUser()
        {
            string strLog = WebHost.Instance.Page(() =>
            {
                // Each refused value returns false and adds a line naming the scheme code to the
                // user's log; "2.125" passes with three decimals.
                Assert.False(MFValidation.ValidationForUnitsinImportedFile("Holdings", "abc", "Units", "S1", "U1"));
                Assert.False(MFValidation.ValidationForUnitsinImportedFile("Holdings", "-2", "Units", "S1", "U1"));
                Assert.True(MFValidation.ValidationForUnitsinImportedFile("Holdings", "2.125", "Units", "S1", "U1"));
                return File.ReadAllText(WebHost.UserLogPath("U1"));
            });
            Assert.Contains("For Scheme Code S1:Units is not a numeric value.Import Failed", strLog);
            Assert.Contains("For Scheme Code S1:Units is negative.Import Failed", strLog);
        }

        [Fact]
        public void FieldChecks()
        {
            // With "Y" a space passes but "@" does not; with "N" the same spaced name fails.
            Assert.True(MFValidation.ContainSpecialCharacters("Ravi Kumar", "Y"));
            Assert.False(MFValidation.ContainSpecialCharacters("Ravi Kumar", "N"));
            Assert.False(MFValidation.ContainSpecialCharacters("Ravi@Kumar", "Y"));
            Assert.True(MFValidation.IsValidEmail("a.b@example.co.in"));
            Assert.False(MFValidation.IsValidEmail("a.b@"));
            // With true, brackets, a space and hyphens pass; with false, a hyphen is refused.
            Assert.True(MFValidation.IsValidPinPhone("(022) 123-456", true));
            Assert.False(MFValidation.IsValidPinPhone("400-001", false));
            Assert.True(MFValidation.IsAllNumbers("400001"));
            Assert.False(MFValidation.IsAllNumbers("40A001"));
        }

        [Fact]
        public void CsvLinesSplitOutsideQuotes()
        {
            // A quoted comma stays inside its field, doubled quotes become one, and a trailing
            // comma gives an empty last field.
            Assert.Equal(new[] { "A1", "Fund, Growth", "say \"hi\"", "" }, Utils.SplitCsv("A1,\"Fund, Growth\",\"say \"\"hi\"\"\","));
        }

        [Fact]
        public void TransactionTypeAndFrequencyCodes()
        {
            // Every listed name converts to its stored code and back unchanged; an unlisted name
            // such as "Gift" gives "".
            foreach (string strType in new[] { "Purchase", "Redeem", "SIP", "SWP", "STP", "Switch", "SwitchIn", "SwitchOut", "TransferIn", "TransferOut" })
                Assert.Equal(strType, Utils.convertTransactionTypeUIFormat(Utils.convertTransactionTypeDBFormat(strType)));
            Assert.Equal("", Utils.convertTransactionTypeDBFormat("Gift"));
            // The result depends on the second and third arguments too: SI with "S" under CAMS
            // gives TI, while TI with "Normal" under KARVY gives "".
            Assert.Equal("TI", Utils.getTransactionType("SI", "S", "CAMS"));
            Assert.Equal("SO", Utils.getTransactionType("SO", "Normal", "CAMS"));
            Assert.Equal("", Utils.getTransactionType("TI", "Normal", "KARVY"));
            Assert.Equal("cancelled", Utils.getOrderStatusText(5));
            foreach (string strFrequency in new[] { "Monthly", "Quarterly", "Weekly", "Fortnightly" })
                Assert.Equal(strFrequency, Utils.GetFrequencyText(Utils.GetFrequencyValue(strFrequency)));
            // "Daily" has no frequency code.
            Assert.Equal("", Utils.GetFrequencyValue("Daily"));
        }
    }
}
