/*
 * Checks that SmsTemplatesHelper formats money and dates by the current thread culture, here
 * en-US, and how it rounds money.
 */
using System;
using System.Globalization;
using System.Threading;
using Brarovo.Front.Api.DeliverySms.Extensions;
using Xunit;

namespace Brarovo.UI.Common.Tests
{
    public class SmsTemplatesHelperTests
    {
        private static void InCulture(CultureInfo culture, Action action)
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so a failing assertion cannot leave en-US set for later
                // tests on this thread.
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void MoneyTextRoundingAndDateFollowTheCulture()
        {
            InCulture(new CultureInfo("en-US"), () =>
            {
                Assert.Equal("1,234.50", SmsTemplatesHelper.MoneyToString(1234.5m));
                // The midpoint 10.005 becomes 10.01 rather than the even 10.00, and -10.005
                // becomes -10.01, so ties round away from zero.
                Assert.Equal(10.01m, SmsTemplatesHelper.RoundMoney(10.005m));
                Assert.Equal(-10.01m, SmsTemplatesHelper.RoundMoney(-10.005m));
                Assert.Equal("3/5/2024 2:07 PM", SmsTemplatesHelper.GeneralShortDateFormat(new DateTime(2024, 3, 5, 14, 7, 0)));
            });
        }
    }
}
