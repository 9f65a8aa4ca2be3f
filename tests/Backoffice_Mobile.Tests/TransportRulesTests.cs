/*
 * Checks the low-level rules shared by service calls. These are how RawApiResponse.Get turns a
 * response into a typed result, how BaseService builds query strings, and how
 * ApplicationManager.FormatSystemDateTime shifts dates by the user's and the server's GMT offsets.
 * The date test swaps the static broker and user on ApplicationManager and restores them, since
 * other tests read the same static state.
 */
using System;
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Services;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using Xunit;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.Tests
{
    /// <summary>
    /// The rules every server call rests on: how a reply is read, how a query is written and how
    /// dates cross between app time and server time.
    /// </summary>
    public class TransportRulesTests
    {
        [Fact]
        public void A_failed_request_reads_as_no_reply()
        {
            // Failed takes precedence over the body: even a body reporting success gives null, not
            // a result object.
            Assert.Null(new RawApiResponse { Failed = true, Body = "{\"success\":true}" }.Get<Row<LoginResult>>());
        }

        [Fact]
        public void No_internet_and_an_empty_body_read_as_refusals_with_their_message()
        {
            // Each transport error gives a refusal with its own fixed message, with no body to
            // read.
            var offline = new RawApiResponse { HttpFailedError = HttpFailedError_Enum.NoInternet }.Get<MultiRows<LiveUser>>();
            var empty = new RawApiResponse { HttpFailedError = HttpFailedError_Enum.EmptyBody }.Get<Row<LoginResult>>();

            Assert.False(offline.Success);
            Assert.Equal("Please Check Your Network Connection.", offline.Message);
            Assert.False(empty.Success);
            Assert.Equal("Please Change Any Value In Order To Update.", empty.Message);
        }

        [Fact]
        public void A_server_reply_is_read_into_its_rows()
        {
            // The camelCase JSON names map onto the result's properties, and data is an array for
            // MultiRows.
            var reply = new RawApiResponse { Body = "{\"success\":true,\"message\":\"\",\"data\":[{\"userId\":7,\"redisKey\":\"k\"}]}" }.Get<MultiRows<LiveUser>>();

            Assert.True(reply.Success);
            Assert.Equal(7, reply.Data[0].UserId);
        }

        [Fact]
        public void Query_parameters_skip_nulls_and_are_url_encoded()
        {
            // The null ip pair is dropped, false is written as False, and values are URL-encoded
            // with spaces as + and lowercase hex escapes such as %3a for a colon.
            Assert.Equal("?fromDate=2024-03-09+00%3a00%3a00&withDemo=False&currencyIds=3%2c7",
                BaseService.GetQueryParameters("fromDate", "2024-03-09 00:00:00", "ip", null, "withDemo", false, "currencyIds", "3,7"));
            // When every value is null the result is an empty string, with no question mark.
            Assert.Equal("", BaseService.GetQueryParameters("ip", null));
        }

        [Fact]
        public void Dates_shift_between_app_and_server_time_except_the_open_ends()
        {
            var broker = ApplicationManager.SelectedBroker;
            var user = ApplicationManager.appUser;
            ApplicationManager.SelectedBroker = new Broker();
            // App offset 3 and server offset 2 put app time one hour ahead of server time.
            ApplicationManager.appUser = new AppUser { GmtOffset = 3, ServerGmtOffset = 2 };
            try
            {
                var appTime = new DateTime(2024, 3, 9, 11, 0, 0, 250);

                // ToServer subtracts that hour, so 11:00:00.250 becomes 10:00:00; the true
                // argument keeps the milliseconds, and the default direction adds the hour, giving
                // 12:00:00.
                Assert.Equal("2024-03-09 10:00:00", ApplicationManager.FormatSystemDateTime(appTime, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer));
                Assert.Equal("2024-03-09 10:00:00.250", ApplicationManager.FormatSystemDateTime(appTime, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer, true));
                Assert.Equal("2024-03-09 12:00:00", ApplicationManager.FormatSystemDateTime(appTime, DateTimeFormat_Enum.DateTime));
                // MinValue and MaxValue are written unshifted as open ends, since moving them by
                // an hour would leave the DateTime range.
                Assert.Equal("0001-01-01 00:00:00", ApplicationManager.FormatSystemDateTime(DateTime.MinValue, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer));
                Assert.Equal("9999-12-31 23:59:59", ApplicationManager.FormatSystemDateTime(DateTime.MaxValue, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer));
            }
            finally
            {
                ApplicationManager.SelectedBroker = broker;
                // The user is left null here so the next assertion runs with no logged-in user.
                ApplicationManager.appUser = null;
            }
            // With no app user there are no offsets to apply, and the result is an empty string.
            Assert.Equal("", ApplicationManager.FormatSystemDateTime(DateTime.Now, DateTimeFormat_Enum.DateTime, Format_Enum.ToServer));
            ApplicationManager.appUser = user;
        }
    }
}
