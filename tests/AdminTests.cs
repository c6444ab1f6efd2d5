/*
 * End-to-end tests of the admin pages. They drive the site over HTTP through Site and check
 * outcomes straight in the database with Site.Sql. An edit or delete first redirects to a numbered
 * VerifyOtp page; the tests read the OTP mailed to the record's email with Site.LastOtp, post it
 * back, and confirm that the target page opens and that the change lands. Every record gets a
 * unique name or email, so tests do not collide. AdminRecordsTests repeats one list, view, edit
 * and delete walk over every loan, investment and retirement table.
 */
using System.Linq;
using System.Net;
using Xunit;
using static priviNo.Tests.PublicPagesTests;
using static priviNo.Tests.AdminAccountsTests;

namespace priviNo.Tests
{
    public class AdminAccountsTests
    {
        // Posts the OTP last mailed to the owner to the VerifyOtp page the site is on.
        public static string Verify(Site site, string email) => site.Post(site.Url, ("enteredOtp", Site.LastOtp(email)));

        /// <summary>
        /// Inserts the row directly with SQL rather than through a page, with City set to Oslo for
        /// later assertions, and returns the generated AccountId.
        /// </summary>
        static int NewAccount(string email) =>
            (int)Site.Sql("INSERT INTO \"Accounts\" (\"AccountNumber\", \"Email\", \"FirstName\", \"LastName\", \"City\") VALUES ($1, $2, 'Ann', 'Lee', 'Oslo') RETURNING \"AccountId\"",
                Site.Unique("AC"), email);

        [Fact]
        public void AccountIsListedShownEditedAndDeletedAfterMailedOtps()
        {
            var site = new Site();
            var email = Site.Unique("acc") + "@test.example";
            var id = NewAccount(email);
            // The closing quote in the expected href stops id 12 from matching a link to 123.
            Assert.Contains("/AllDetails/ViewAccount/" + id + "\"", site.Get("/AllDetails/AccountDetails"));
            Assert.Contains(email, site.Get("/AllDetails/ViewAccount/" + id));

            // Opening the edit page for an account sends the admin to VerifyOtp3 first and mails
            // an OTP to the account's email.
            site.Get("/AllDetails/EditAccount/" + id);
            Assert.Equal("/AllDetails/VerifyOtp3/" + id, site.Url);
            Verify(site, email);
            Assert.Equal("/AllDetails/EditAccountDetails/" + id, site.Url);
            // Posts a value for every Accounts column, so the edit binds a complete object.
            var html = site.Post(site.Url, ("AccountId", id), ("AccountNumber", "NO-1"), ("Email", email), ("FirstName", "Anna"), ("LastName", "Lee"),
                ("PhoneNumber", "5550199"), ("Addres", "2 Side Street"), ("City", "Bergen"), ("States", "Vestland"), ("Country", "Norway"), ("CreatedAt", "2026-01-02"));
            Assert.Contains("Account Updated", html);
            // Checked in the table, not only on the page, to prove the change was saved.
            Assert.Equal("Bergen", Site.Sql("SELECT \"City\" FROM \"Accounts\" WHERE \"AccountId\" = $1", id));

            site.Get("/AllDetails/DeleteAccount/" + id);
            Assert.Equal("/AllDetails/VerifyOtp4/" + id, site.Url);
            Verify(site, email);
            Assert.Equal("/AllDetails/DeleteAccDetails/" + id, site.Url);
            Assert.Contains("Account Deleted Successfully", site.Post(site.Url, ("AccountId", id)));
            // count(*) comes back as a PostgreSQL bigint, hence 0L.
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"Accounts\" WHERE \"AccountId\" = $1", id));
            var deleted = site.Get("/AllDetails/AllDeleteAccountDetails");
            // The archived row holds the edited values NO-1 and Anna, which shows the copy is
            // taken at delete time.
            Assert.Contains("<td>" + id + "</td><td>NO-1</td><td>Anna</td>", deleted);
        }

        [Fact]
        public void UserIsListedShownEditedAndDeletedAfterMailedOtps()
        {
            var site = new Site();
            var username = Site.Unique("eve");
            var email = username + "@test.example";
            SignUp(site, username);
            Assert.Contains("/AllDetails/ViewUser?username=" + username + "\"", site.Get("/AllDetails/AllUser"));
            Assert.Contains(email, site.Get("/AllDetails/ViewUser?username=" + username));

            // Users are keyed by a string, so the username travels in the query string instead of
            // a path segment.
            site.Get("/AllDetails/EditUser?username=" + username);
            Assert.Equal("/AllDetails/VerifyOtp?username=" + username, site.Url);
            Verify(site, email);
            Assert.Equal("/AllDetails/EditUserDetails?username=" + username, site.Url);
            var html = site.Post(site.Url, ("Username", username), ("Passwords", "changed1"), ("Email", email), ("Mobile", "5550177"),
                ("DOB", "1991-05-06"), ("Address", "3 New Road"), ("FailedLoginAttempts", 0));
            Assert.Contains("User Details Updated", html);
            Assert.Equal("3 New Road", Site.Sql("SELECT \"Address\" FROM \"UserReg\" WHERE \"Username\" = $1", username));
            // The new password is read back from the table exactly as posted.
            Assert.Equal("changed1", Site.Sql("SELECT \"Passwords\" FROM \"UserReg\" WHERE \"Username\" = $1", username));

            site.Get("/AllDetails/DeleteUser?username=" + username);
            Assert.Equal("/AllDetails/VerifyOtp2?username=" + username, site.Url);
            Verify(site, email);
            Assert.Equal("/AllDetails/DeleteUserDetails?username=" + username, site.Url);
            Assert.Contains("User Details Deleted Successfully", site.Post(site.Url, ("Username", username)));
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"UserReg\" WHERE \"Username\" = $1", username));
        }

        [Fact]
        public void DeletedAccountIsPurgedForGood()
        {
            var site = new Site();
            var email = Site.Unique("old") + "@test.example";
            var account = NewAccount(email);
            Site.Sql("DELETE FROM \"Accounts\" WHERE \"AccountId\" = $1", account);
            // The archived copy is looked up by the unique email because its new key is unknown to
            // the test.
            var id = (int)Site.Sql("SELECT \"DeletedAccountId\" FROM \"DeletedAccounts\" WHERE \"Email\" = $1", email);

            Assert.Contains("/AllDetails/ViewDeleteAccount/" + id + "\"", site.Get("/AllDetails/AllDeleteAccountDetails"));
            Assert.Contains(email, site.Get("/AllDetails/ViewDeleteAccount/" + id));
            // The purge page first shows the archived row, and the confirming post then goes to
            // the same URL.
            Assert.Contains(email, site.Get("/AllDetails/DeleteAccountDetails/" + id));
            Assert.Contains("Account Deleted Permantly Successfully", site.Post(site.Url, ("DeletedAccountId", id)));
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"DeletedAccounts\" WHERE \"DeletedAccountId\" = $1", id));
        }

        [Fact]
        public void WrongOtpIsRefusedAndTheFormStays()
        {
            var site = new Site();
            var email = Site.Unique("otp") + "@test.example";
            var id = NewAccount(email);
            site.Get("/AllDetails/EditAccount/" + id);
            var right = Site.LastOtp(email);
            // Chooses a six-digit code that is certain to differ from the real one.
            var html = site.Post(site.Url, ("enteredOtp", right == "123456" ? "654321" : "123456"));
            Assert.Contains("Invalid OTP. Please try again.", html);
            Assert.Equal("/AllDetails/VerifyOtp3/" + id, site.Url);
            // The form is rendered again rather than redirected, so a retry can be posted to the
            // same URL.
            Assert.Contains("<form method=\"post\">", html);
            // One wrong try does not use up the OTP; the right code still opens the edit page.
            site.Post(site.Url, ("enteredOtp", right));
            Assert.Equal("/AllDetails/EditAccountDetails/" + id, site.Url);

            // three wrong tries use the OTP up
            site.Get("/AllDetails/EditAccount/" + id);
            // The second visit mails a fresh OTP, so it is read again.
            right = Site.LastOtp(email);
            for (int i = 0; i < 3; i++)
                site.Post(site.Url, ("enteredOtp", right == "123456" ? "654321" : "123456"));
            // After three misses even the right code is refused, and the site stays on VerifyOtp3.
            site.Post(site.Url, ("enteredOtp", right));
            Assert.Equal("/AllDetails/VerifyOtp3/" + id, site.Url);
        }

        [Fact]
        public void OtpOpensOnlyThePageAndRecordItWasMailedForAndOnlyOnce()
        {
            var site = new Site();
            var email = Site.Unique("gate") + "@test.example";
            var id = NewAccount(email);
            var other = NewAccount(email);

            // A post with no OTP at all leaves the site on the verify page.
            site.Post("/AllDetails/VerifyOtp3/" + id);
            Assert.Equal("/AllDetails/VerifyOtp3/" + id, site.Url);
            // Without a verified OTP, the edit and delete targets answer 403 to both GET and POST,
            // and the city stays Oslo.
            site.Get("/AllDetails/EditAccountDetails/" + id);
            Assert.Equal(HttpStatusCode.Forbidden, site.Status);
            site.Post("/AllDetails/EditAccountDetails/" + id, ("AccountId", id), ("Email", email), ("City", "Rome"), ("CreatedAt", "2026-01-02"));
            Assert.Equal(HttpStatusCode.Forbidden, site.Status);
            site.Post("/AllDetails/DeleteAccDetails/" + id, ("AccountId", id));
            Assert.Equal(HttpStatusCode.Forbidden, site.Status);
            Assert.Equal("Oslo", Site.Sql("SELECT \"City\" FROM \"Accounts\" WHERE \"AccountId\" = $1", id));

            site.Get("/AllDetails/EditAccount/" + id);
            var otp = Site.LastOtp(email);
            // Both accounts share one email, yet the OTP is refused on the other account's page
            // and on this account's delete page.
            foreach (var page in new[] { "/AllDetails/VerifyOtp3/" + other, "/AllDetails/VerifyOtp4/" + id })
            {
                site.Post(page, ("enteredOtp", otp));
                Assert.Equal(page, site.Url);
            }
            site.Post("/AllDetails/VerifyOtp3/" + id, ("enteredOtp", otp));
            Assert.Equal("/AllDetails/EditAccountDetails/" + id, site.Url);
            // A second use of the same OTP is refused.
            site.Post("/AllDetails/VerifyOtp3/" + id, ("enteredOtp", otp));
            Assert.Equal("/AllDetails/VerifyOtp3/" + id, site.Url);
            // Verifying for one account opens nothing for the other.
            site.Get("/AllDetails/EditAccountDetails/" + other);
            Assert.Equal(HttpStatusCode.Forbidden, site.Status);
        }
    }

    public class AdminRecordsTests
    {
        /// <summary>
        /// Each row gives the apply page, the confirmation text that carries the new id, the form,
        /// the admin list, view, edit and delete actions, the key field, and the fields to change.
        /// </summary>
        [Theory]
        [InlineData("/HomeLoan/Index", "Your Loan ID is", HomeForm, "DisplayHomeLoan", "ViewHome", "EditHome", "DeleteHome", "Application_id", "laon_amount=312000&Status=Approved")]
        [InlineData("/Loans/EducationLoan", "Your Loan ID is", EducationForm, "DisplayEducationLoan", "ViewEducation", "EditEducation", "DeleteEducation", "LoanID", "DegreeProgram=Physics&Status=Approved")]
        [InlineData("/Loans/PersonalLoan", "Your Loan ID is", PersonalForm, "DisplayPersonalLoan", "ViewPersonal", "EditPersonal", "DeletePersonal", "LoanID", "InterestRate=11.25&Status=Approved")]
        [InlineData("/Loans/Carloan", "Your Loan ID is", CarForm, "DisplayCarLoan", "ViewCar", "EditCar", "DeleteCar", "LoanID", "VehicleModel=XC40&Status=Approved")]
        [InlineData("/Loans/BuissnessLoan", "Your Loan ID is", BusinessForm, "DisplayBussiness", "ViewBussiness", "EditBussiness", "DeleteBussiness", "LoanID", "BusinessName=Lee Bakery&Status=Approved")]
        [InlineData("/Investment/MutualFund", "Your Mutual Fund Investment ID is", MutualFundForm, "AllDetailsMutual", "ViewMutual", "EditMutual", "DeleteMutual", "Id", "RiskLevel=Low&status=Active")]
        [InlineData("/Investment/StockInvestments", "Your Stock Investment ID is", StockForm, "AllDetailsStock", "ViewStock", "EditStock", "DeleteStock", "Id", "Shares=55&status=Active")]
        [InlineData("/Investment/BondInvestments", "Your Bond Investment ID is", BondForm, "AllDetailsBond", "ViewBond", "EditBond", "DeleteBond", "Id", "MaturityYears=12&status=Active")]
        [InlineData("/RetirnmentPlan/BasicPlan", "Your Basic Retirnment Plan Investment ID is", BasicForm, "AllDetailsBasicPlan", "ViewBasicPlan", "EditBasicPlan", "DeleteBasicPlan", "Id", "Email=basic.new@test.example")]
        [InlineData("/RetirnmentPlan/EnhancePlan", "Your Enhance Retirnment Plan Investment ID is", EnhanceForm, "AllDetailsEnhancePlan", "ViewEnhancePlan", "EditEnhancePlan", "DeleteEnhancePlan", "Id", "Email=enhance.new@test.example")]
        [InlineData("/RetirnmentPlan/PremiumPlan", "Your Premium Retirnment Plan Investment ID is", PremiumForm, "AllDetailsPremiumPlan", "ViewPremiumPlan", "EditPremiumPlan", "DeletePremiumPlan", "Id", "Email=premium.new@test.example")]
        public void RecordIsListedShownEditedAndDeletedAfterMailedOtps(string apply, string idMessage, string form, string list, string view, string edit, string delete, string key, string changes)
        {
            var site = new Site();
            var owner = Site.Unique("own") + "@test.example";
            // Replaces the form's email with a unique owner, so the OTP lookup finds only this
            // record's mail.
            var fields = Fields(form).Select(f => f.Item1 == "Email" ? ("Email", (object)owner) : f).ToList();
            // Site.IdIn reads the new id out of the confirmation page, next to the given message.
            var id = Site.IdIn(site.Post(apply, fields.ToArray()), idMessage);
            Assert.Contains("/AllDetails/" + view + "/" + id + "\"", site.Get("/AllDetails/" + list));
            Assert.Contains(owner, site.Get("/AllDetails/" + view + "/" + id));
            foreach (var page in new[] { edit, delete })
            {
                // Before any OTP, the Details pages behind edit and delete, such as
                // EditHomeDetails, answer 403.
                site.Get("/AllDetails/" + page + "Details/" + id);
                Assert.Equal(HttpStatusCode.Forbidden, site.Status);
                site.Post("/AllDetails/" + page + "Details/" + id, (key, id));
                Assert.Equal(HttpStatusCode.Forbidden, site.Status);
            }

            site.Get("/AllDetails/" + edit + "/" + id);
            // Each record type has its own numbered VerifyOtp page, so only the pattern is
            // checked.
            Assert.Matches("^/AllDetails/VerifyOtp\\d+/" + id + "$", site.Url);
            Verify(site, owner);
            Assert.Equal("/AllDetails/" + edit + "Details/" + id, site.Url, ignoreCase: true);
            var changed = Fields(changes);
            // Keeps the unchanged fields, swaps in the changed ones and adds the key; for the home
            // loan, laon_amount 250000 becomes 312000 and Status Approved is added.
            fields = fields.Where(f => !changed.Any(c => c.Item1 == f.Item1)).Concat(changed).Append((key, id)).ToList();
            Assert.Contains("Updated", site.Post(site.Url, fields.ToArray()));
            var shown = site.Get("/AllDetails/" + view + "/" + id);
            // Each new value must appear in its label and field markup, so it shows under the
            // right name.
            foreach (var (name, value) in changed)
                Assert.Contains("<div class=\"display-label\">" + name + "</div>\n<div class=\"display-field\">" + value, shown);

            site.Get("/AllDetails/" + delete + "/" + id);
            Assert.Matches("^/AllDetails/VerifyOtp\\d+/" + id + "$", site.Url);
            // Retirement rows change Email, so the delete OTP goes to the new address; the last
            // Email entry in fields is the current one, and for the other record types it is still
            // the owner.
            Verify(site, (string)fields.Last(f => f.Item1 == "Email").Item2);
            Assert.Equal("/AllDetails/" + delete + "Details/" + id, site.Url);
            Assert.Contains("Delete", site.Post(site.Url, (key, id)));
            // The missing view link shows the row is gone from the list.
            Assert.DoesNotContain("/AllDetails/" + view + "/" + id + "\"", site.Get("/AllDetails/" + list));
        }
    }
}
